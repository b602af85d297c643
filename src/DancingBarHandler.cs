/*
 * Finds the DancingBar children, colours each one, fills them from the per-colour dancing counts,
 * and connects their Bounce to a Koreographer's beat events. When a new Koreographer is passed in,
 * the bars are unregistered from the previous one first. OnDestroy does the same unregistering.
 */
using System.Collections.Generic;
using System.Linq;
using SonicBloom.Koreo;
using UnityEngine;

public class DancingBarHandler : Singleton<DancingBarHandler>
{
#pragma warning disable 649
    [SerializeField]
    private List<DancingBar> _dancingBars;
#pragma warning restore 649

    private Koreographer _koreographerToListen;
    
    private void Start()
    {
        GetDancingBars();
    }

    private void GetDancingBars()
    {
        _dancingBars = GetComponentsInChildren<DancingBar>().ToList();
        int colorCount = System.Enum.GetNames(typeof(Constants.RecordAndDancerColors)).Length;
        for (int i = 0; i < _dancingBars.Count; i++)
        {
            // Bar i gets colour i. Bars past the last colour value are clamped and reuse the last
            // colour.
            _dancingBars[i].SetupMyColor((Constants.RecordAndDancerColors) Mathf.Clamp(i,0,colorCount - 1));
        }
    }

    public void UpdateBars(int[] dancingDancers, List<List<Dancer>> allDancers)
    {
        for (int i = 0; i < _dancingBars.Count; i++)
        {
            // Divides the dancing count by the size of list i to get a share between 0 and 1.
            float percentage = dancingDancers[i] / (float) allDancers[i].Count;
            _dancingBars[i].UpdateBars(percentage);
        }
    }

    public void UpdateBeatListening(Koreographer nextKoreographer)
    {
        if (_koreographerToListen != null)
        {
            // Removes this handler and every bar from the old Koreographer so Bounce is not called
            // twice per event.
            _koreographerToListen.UnregisterForAllEvents(this);
            foreach (DancingBar dancingBar in _dancingBars)
            {
                _koreographerToListen.UnregisterForAllEvents(dancingBar);
            }
        }
        _koreographerToListen = nextKoreographer;
        foreach (DancingBar dancingBar in _dancingBars)
        {
            // nextKoreographer must not be null, since it is used directly here.
            _koreographerToListen.RegisterForEvents(Constants.KoreographyEventToListen, dancingBar.Bounce);
        }
    }

    private void OnDestroy()
    {
        // Nothing was registered if no Koreographer was ever set.
        if (_koreographerToListen == null)
        {
            return;
        }
        _koreographerToListen.UnregisterForAllEvents(this);
        foreach (DancingBar dancingBar in _dancingBars)
        {
            _koreographerToListen.UnregisterForAllEvents(dancingBar);
        }
    }
}
