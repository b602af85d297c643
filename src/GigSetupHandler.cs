/*
 * Holds the list of gig setups and the fame thresholds for clubs. It also records which setup the
 * next gig scene should load, which GigInitials reads through GigSetupToLoad.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GigSetupHandler : Singleton<GigSetupHandler>
{
    [SerializeField] private GigSetupSciptableObject _gigSetupToLoad;

    [SerializeField] private GigSetupSciptableObject[] _gigs;

    [SerializeField] private GigSetupSciptableObject _tutorialGigSetup;

    /// <summary>
    /// Position in list equals club Id - 1
    /// </summary>
    [SerializeField] private List<int> _fameToUnlockClubs;

    public GigSetupSciptableObject GigSetupToLoad => _gigSetupToLoad;

    public GigSetupSciptableObject[] Gigs => _gigs;

    public GigSetupSciptableObject TutorialGigSetup => _tutorialGigSetup;

    public List<int> FameToUnlockClubs => _fameToUnlockClubs;

    /// <summary>
    /// Only setups in the gigs array can be selected. Otherwise it returns false and the previous
    /// selection is kept.
    /// </summary>
    public bool SelectGig(GigSetupSciptableObject gigSetupToSelect)
    {
        if(!_gigs.Contains(gigSetupToSelect))
        {
            return false;
        }
        _gigSetupToLoad = gigSetupToSelect;
        return true;
    }

    /// <summary>
    /// The tutorial setup skips the array check and loads the gig scene straight away.
    /// </summary>
    public void StartTutorialGig()
    {
        _gigSetupToLoad = _tutorialGigSetup;
        Singleton<SceneLoader>.Instance.LoadScene(Constants.SceneIndexes.GigMode1);
    }

    public List<GigSetupSciptableObject> GetGigsByClubId(int clubId)
    {
        return _gigs.Where(gig => gig.ClubId == clubId).ToList();
    }

    /// <summary>
    /// Club IDs start at 1, so club 1 reads index 0. A club ID of 0 or past the list throws.
    /// </summary>
    public int GetFameRequirementsForClubById(int clubId)
    {
        return _fameToUnlockClubs[clubId - 1];
    }
}
