/*
 * Picks the gig setup for the current scene: the one chosen in GigSetupHandler, or the inspector
 * test setup when nothing was chosen.
 */
using UnityEngine;

public class GigInitials : Singleton<GigInitials>
{
    [Header("Insert Gig Setup Below")]
    [SerializeField] private GigSetupSciptableObject _gigSetup;

    [SerializeField] private GigSetupSciptableObject _gigSetupTest;

    public GigSetupSciptableObject GigSetup => _gigSetup;

    public void LoadGigSetup()
    {
        _gigSetup = Singleton<GigSetupHandler>.Instance.GigSetupToLoad != null ? Singleton<GigSetupHandler>.Instance.GigSetupToLoad : _gigSetupTest;
    }
}
