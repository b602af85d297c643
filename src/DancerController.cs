/*
 * Spawns a gig's dancers at shuffled spawn points, sorts them into one list per colour and hands
 * those lists to the dance floor. SpawnDancers must run first, because it fills the colour lists
 * and resets the per-colour dancing counter that the other methods read. AffectDancers picks
 * dancers of a record's colour, split into dancing and non-dancing ones, and applies the record to
 * as many as its reach allows. ReportState takes a dancer whose state changed, adjusts that
 * colour's dancing count, and pushes the counts to the dancing bars and the total to the score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class DancerController : Singleton<DancerController>
{
    /// <summary>
    /// SpawnDancers indexes ColorTextures by the colour's integer value, so each model's list needs
    /// an entry for every colour it can be given.
    /// </summary>
    [Serializable]
    public class DancerModel
    {
        public GameObject DancerObject;
        public List<Texture> ColorTextures;
    }
    
#pragma warning disable 649
    [SerializeField]
    private GameObject _dancerSpawnPointParent;

    [SerializeField]
    private List<Transform> _dancerSpawnPoints;

    [SerializeField]
    private GameObject _prefabDancer;

    [SerializeField]
    private List<Dancer> _blueDancers;

    [SerializeField]
    private List<Dancer> _yellowDancers;

    [SerializeField]
    private List<Dancer> _cyanDancers;

    [SerializeField]
    private List<Dancer> _pinkDancers;

    /// <summary>
    /// Holds the number of dancing dancers for each colour, indexed by the colour's integer value.
    /// </summary>
    [SerializeField]
    private int[] _dancingDancersList;
    
    public List<DancerModel> DancerModels;
#pragma warning restore 649


    private void GetSpawnpoints()
    {
        // GetComponentsInChildren also returns the parent's own Transform, first in the array, so
        // index 0 is removed to keep only the child points.
        _dancerSpawnPoints = _dancerSpawnPointParent.GetComponentsInChildren<Transform>().ToList();
        _dancerSpawnPoints.RemoveAt(0);
    }

    public void SpawnDancers()
    {
        GetSpawnpoints();
        GigSetupSciptableObject gigSetup = GigInitials.Instance.GigSetup;
        // This is the same list object as the field, so the shuffle reorders _dancerSpawnPoints in
        // place.
        List<Transform> shuffledSpawnPoints = _dancerSpawnPoints;
        SupportClass.Shuffle(shuffledSpawnPoints);
        // Each point is dequeued once, so no two dancers share a spawn point, and spawning stops
        // when the queue runs out.
        Queue<Transform> spawnPoints = new Queue<Transform>(shuffledSpawnPoints);
        List<Dancer> dancers = new List<Dancer>();
        foreach (Constants.DancerInit dancerInit in gigSetup.DancersWithColors)
        {
            for (int i = 0; i < dancerInit.Amount; i++)
            {
                // This break leaves only the inner loop, but every later entry also stops at once
                // because the queue stays empty.
                if(spawnPoints.Count <= 0) break;
                
                Constants.RecordAndDancerColors dancerType = dancerInit.Colors; 
                string dancerName = dancerType.ToString();

                Transform dancerSpawn = spawnPoints.Dequeue();
                GameObject dancerGO = Instantiate(_prefabDancer, dancerSpawn);
                dancerGO.name = dancerName + "Dancer" + i;
                // Puts the dancer one unit above its spawn point, in the spawn point's local
                // space.
                dancerGO.transform.localPosition = Vector3.up;

                Dancer dancer = dancerGO.GetComponent<Dancer>();
                // With int arguments Random.Range excludes the upper bound, so any index from 0 to
                // Count - 1 can be chosen.
                DancerModel dancerFullType = DancerModels[Random.Range(0, DancerModels.Count)];
                dancer.SetupDancer(dancerType, 0, dancerSpawn.position, dancerFullType.DancerObject, dancerFullType.ColorTextures[(int)dancerType]);
                dancers.Add(dancer);
            }
        }

        // Counts the declared colour names. This bounds the random colour pick and sets the size
        // of the dancing counter.
        int colorCount = Enum.GetNames(typeof(Constants.RecordAndDancerColors)).Length;
        for (int i = 0; i < gigSetup.RandomDancers; i++)
        {
            if(spawnPoints.Count <= 0)
            {
                Debug.LogWarning("Not enough spawnPoints!!!");
                break;
            }
            // Casts an integer from 0 to colorCount - 1 to a colour. Only enum members with values
            // in that range can be picked.
            Constants.RecordAndDancerColors dancerType = (Constants.RecordAndDancerColors) Random.Range(0, colorCount);
            string dancerName = dancerType.ToString();

            Transform dancerSpawn = spawnPoints.Dequeue();
            GameObject dancerGO = Instantiate(_prefabDancer, dancerSpawn);
            dancerGO.name = dancerName + "DancerRandom" + i;
            dancerGO.transform.localPosition = Vector3.up;

            Dancer dancer = dancerGO.GetComponent<Dancer>();
            DancerModel dancerFullType = DancerModels[Random.Range(0, DancerModels.Count)];
            dancer.SetupDancer(dancerType, 0, dancerSpawn.position, dancerFullType.DancerObject, dancerFullType.ColorTextures[ (int)dancerType ]);
            dancers.Add(dancer);
        }

        foreach (Dancer dancer in dancers)
        {
            // Sorts every spawned dancer, fixed and random alike, into the list for its colour.
            switch (dancer.DancerColor)
            {
                case Constants.RecordAndDancerColors.Blue:
                    _blueDancers.Add(dancer);
                    break;
                case Constants.RecordAndDancerColors.Yellow:
                    _yellowDancers.Add(dancer);
                    break;
                case Constants.RecordAndDancerColors.Pink:
                    _pinkDancers.Add(dancer);
                    break;
                case Constants.RecordAndDancerColors.Cyan:
                    _cyanDancers.Add(dancer);
                    break;
                default:
                    // A colour outside the four handled here stops spawning with an exception.
                    throw new ArgumentOutOfRangeException();
            }
        }
        List<List<Dancer>> allLists = new List<List<Dancer>>
        {
            _blueDancers,
            _yellowDancers,
            _pinkDancers,
            _cyanDancers
        };
        // The dance floor gets the lists in blue, yellow, pink, cyan order.
        DancefloorHandler.Instance.SetupDanceSpots(allLists);


        // Replaces the counter with a zeroed array holding one slot per colour, which ReportState
        // indexes by colour value.
        _dancingDancersList = new int[colorCount];
    }
    public void AffectDancers(Constants.UpgradeableRecord recordData)
    {
        // A null record affects no one, and GameController.DancersAffected is left unset.
        if (recordData == null) return;
        
        List<Dancer> dancers;
        switch (recordData.Record.RecordAndDancerColor)
        {
            case Constants.RecordAndDancerColors.Blue:
                dancers = _blueDancers;
                break;
            case Constants.RecordAndDancerColors.Yellow:
                dancers = _yellowDancers;
                break;
            case Constants.RecordAndDancerColors.Pink:
                dancers = _pinkDancers;
                break;
            case Constants.RecordAndDancerColors.Cyan:
                dancers = _cyanDancers;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // With no dancers of this colour the method returns before DancersAffected is set.
        if (dancers.Count <= 0) return;

        List<Dancer> activeDancers = new List<Dancer>();
        List<Dancer> inactiveDancers = new List<Dancer>();

        foreach (Dancer d in dancers)
        {
            if (d.DancerState == Constants.DancerState.Dancing)
            {
                activeDancers.Add(d);
            }
            else
            {
                inactiveDancers.Add(d);
            }
        }
        // Shuffling both groups makes the dancers picked within each group random.
        SupportClass.Shuffle(activeDancers);
        SupportClass.Shuffle(inactiveDancers);

        Queue<Dancer> activeQueue = new Queue<Dancer>(activeDancers);
        Queue<Dancer> inActiveQueue = new Queue<Dancer>(inactiveDancers);

        // Half the record's reach plus its upgrade bonus. For example, reach 6, multiplier 1 and
        // level 2 give (6 + 2) / 2 = 4. Each of the two budgets starts at this value, so up to
        // twice it can be affected. A fractional budget of 2.5 still affects three dancers, since
        // the loops run while the budget is above zero.
        float totalDancersCapacity = (RecordValues.Instance.GetRecordStats(recordData.Record).Reach + recordData.UpgradeMultipliers.ReachMultiplier * recordData.UpgradeData.Level) / 2.0f;
        float inactiveDancersCapacity = totalDancersCapacity;
        float activeDancersCapacity = totalDancersCapacity;

        int activeCount = activeDancers.Count; 
        int inActiveCount = inactiveDancers.Count; 


        // First pass: dancing dancers use up the inactive budget. Second pass: non-dancing dancers
        // use the active budget. Then any leftover active budget goes to the remaining dancing
        // dancers, and leftover inactive budget to the remaining non-dancing ones. Example with
        // budget 4, 2 dancing and 10 non-dancing: pass one affects 2 (inactive budget left 2),
        // pass two 4 (active left 0), pass three none, pass four 2, for 8 in all.
        for (int i = 0; i < activeCount; i++)
        {
            if (inactiveDancersCapacity <= 0)
            {
                break;
            }
            if (activeQueue.Count <= 0)
            {
                break;
            }
            
            Dancer dancer = activeQueue.Dequeue();
            dancer.AffectDancer(recordData);
            --inactiveDancersCapacity;
        }
        for (int i = 0; i < inActiveCount; i++)
        {
            if (activeDancersCapacity <= 0)
            {
                break;
            }
            if (inActiveQueue.Count <= 0)
            {
                break;
            }
            
            Dancer dancer = inActiveQueue.Dequeue();
            dancer.AffectDancer(recordData);
            --activeDancersCapacity;
        }
        
        for (int i = 0; i < activeCount; i++)
        {
            if (activeDancersCapacity <= 0)
            {
                break;
            }
            if (activeQueue.Count <= 0)
            {
                break;
            }
            
            Dancer dancer = activeQueue.Dequeue();
            dancer.AffectDancer(recordData);
            --activeDancersCapacity;
        }
        for (int i = 0; i < inActiveCount; i++)
        {
            if (inactiveDancersCapacity <= 0)
            {
                break;
            }
            if (inActiveQueue.Count <= 0)
            {
                break;
            }
            
            Dancer dancer = inActiveQueue.Dequeue();
            dancer.AffectDancer(recordData);
            --inactiveDancersCapacity;
        }
        // Set only after a non-null record with at least one dancer of its colour.
        GameController.Instance.DancersAffected = true;
    }

    /// <summary>
    /// Angry lowers this colour's dancing count and Dancing raises it; the other states leave it
    /// unchanged but still refresh the bars and score. SpawnDancers must have sized the counter
    /// first.
    /// </summary>
    public void ReportState(Dancer dancer)
    {
        switch (dancer.DancerState)
        {
            case Constants.DancerState.Angry:
                _dancingDancersList[(int)dancer.DancerColor]--;
                break;
            case Constants.DancerState.Bored:
                break;
            case Constants.DancerState.Dancing:
                _dancingDancersList[(int)dancer.DancerColor]++;
                break;
            case Constants.DancerState.DoneDancing:
                break;
            default:
                break;
        }
        
        // Same colour order as in SpawnDancers. DancingBarHandler pairs count i with list i for
        // bar i.
        List<List<Dancer>> allLists = new List<List<Dancer>>
        {
            _blueDancers,
            _yellowDancers,
            _pinkDancers,
            _cyanDancers
        };
        DancingBarHandler.Instance.UpdateBars(_dancingDancersList, allLists);
        // The score receives the total number of dancing dancers across all colours.
        ScoreSystem.Instance.AmountOfDancers = _dancingDancersList.Sum();
    }
}
