/*
 * Hands out dancing spots on the floor, either arranged in rings around group pivots or taken from
 * a list of fixed points. SetupDanceSpots builds the spots once from the children of the chosen
 * parent. GetDancePosition then marks a spot as taken for each request. GetFacingPosition tells a
 * dancer where to look: its group pivot, or the main camera in individual mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DancefloorHandler : Singleton<DancefloorHandler>
{
    /// <summary>
    /// Group pivots in child order; the pivot at index (int)colour belongs to that dancer colour.
    /// </summary>
    private List<Transform> _dancingPivots;

    private enum DancerPositionTypes
    {
        Group,
        Individual
    }

    [Serializable]
    private class DancingSpotClass
    {
        public Vector3 DancingSpot { get; set; }
        public bool Taken { get; set; }
    }

    [SerializeField] private List<DancingSpotClass> _individualDancingSpots;

    [SerializeField] private DancerPositionTypes _dancerPositionType;
    [SerializeField] private GameObject _groupPositionsParent;
    [SerializeField] private GameObject _individualPositionsParent;
    [SerializeField] private List<List<DancingSpotClass>> _danceSpots = new List<List<DancingSpotClass>>();
    [SerializeField] private float _dancerRadius = 1f;

    public void SetupDanceSpots(List<List<Dancer>> allDancers)
    {
        switch (_dancerPositionType)
        {
            case DancerPositionTypes.Group:
                List<Transform> allPivots = _groupPositionsParent.GetComponentsInChildren<Transform>().ToList();
                // GetComponentsInChildren also returns the parent's own Transform first, so it is
                // dropped to keep only the pivots.
                allPivots.RemoveAt(0);

                _dancingPivots = allPivots;
                for (var step = 0; step < allPivots.Count; step++)
                {
                    var pivot = allPivots[step];
                    var groupSpots = new List<DancingSpotClass>();
                    // allDancers is read by pivot index, so it needs at least as many groups as
                    // there are pivots.
                    for (int i = 0; i < allDancers[step].Count; i++)
                    {
                        // Dancers are spaced evenly on a circle of _dancerRadius around the pivot;
                        // with four dancers the angles are 0, π/2, π and 3π/2, so the second
                        // dancer stands at pivot x plus the radius.
                        var angle = i * 2 * Mathf.PI / allDancers[step].Count;
                        var xToAdd = Mathf.Sin(angle) * _dancerRadius;
                        var zToAdd = Mathf.Cos(angle) * _dancerRadius;
                        var newPos = new Vector3(pivot.position.x + xToAdd, pivot.position.y,
                            pivot.position.z + zToAdd);
                        groupSpots.Add(new DancingSpotClass
                        {
                            DancingSpot = newPos,
                            Taken = false
                        });
                    }
                    _danceSpots.Add(groupSpots);
                }
                break;
            case DancerPositionTypes.Individual:
                List<Transform> allIndividualSpots =
                    _individualPositionsParent.GetComponentsInChildren<Transform>().ToList();
                // As above, the parent's own Transform is removed so only the child points become
                // spots.
                allIndividualSpots.RemoveAt(0);
                foreach (var individualPointTransform in allIndividualSpots)
                {
                    _individualDancingSpots.Add(new DancingSpotClass
                    {
                        DancingSpot = individualPointTransform.position,
                        Taken = false
                    });
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public Vector3 GetDancePosition(Constants.RecordAndDancerColors dancerColor)
    {
        // If no free spot is found in individual mode, this fresh object's zero position is
        // returned.
        DancingSpotClass spotToReturn = new DancingSpotClass();
        switch (_dancerPositionType)
        {
            case DancerPositionTypes.Group:
                // The group is picked by colour index. If every spot in it is taken, the loop ends
                // on the last spot and hands it out again.
                for (var i = 0; i < _danceSpots[(int)dancerColor].Count; i++)
                {
                    spotToReturn = _danceSpots[(int)dancerColor][i];
                    if (!spotToReturn.Taken) break;
                }
                break;
            case DancerPositionTypes.Individual:
                foreach (var dancingSpot in _individualDancingSpots)
                {
                    if (dancingSpot.Taken) continue;
                    spotToReturn = dancingSpot;
                    break;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        spotToReturn.Taken = true;
        return spotToReturn.DancingSpot;
    }

    public Vector3 GetFacingPosition(Constants.RecordAndDancerColors dancerColor)
    {
        // Individual mode, or no pivots built yet, faces the main camera when one exists.
        if (_dancingPivots == null || _dancerPositionType == DancerPositionTypes.Individual)
        {
            if (Camera.main != null) return Camera.main.transform.position;
        }
        // Without a camera, or with a colour index beyond the pivots, the dancer faces the world
        // origin.
        return (_dancingPivots != null && _dancingPivots.Count > (int)dancerColor)? _dancingPivots[(int)dancerColor].position : Vector3.zero;
    }
}
