/*
 * Shows one colour's share of dancing dancers as a row of child bar objects and bounces an
 * animator on beat events. OnEnable collects the children and leaves only the first one visible.
 * Start finds the animator and layout toggler that UpdateBars and Bounce use afterwards.
 */
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI;

public class DancingBar : MonoBehaviour
{
    private readonly List<GameObject> _bars = new List<GameObject>();
    private Animator _anim;
    private LayoutGroupToggler _myLayoutGroupToggler;

    private void OnEnable()
    {
        GetBars();
    }

    private void Start()
    {
        _anim = GetComponentInChildren<Animator>();
        _myLayoutGroupToggler = GetComponent<LayoutGroupToggler>();
    }

    private void GetBars()
    {
        _bars.Clear();
        foreach (Transform child in transform)
        {
            _bars.Add(child.gameObject);
        }

        // The loop stops before index 0, so the first bar stays active.
        for (int i = _bars.Count - 1; i > 0; i--)
        {
            _bars[i].SetActive(false);
        }
    }

    public void Bounce(KoreographyEvent koreographyEvent)
    {
        // The trigger fires only while the animator is active and enabled.
        if(_anim.isActiveAndEnabled) _anim.SetTrigger(Constants.TriggerStringDancingBarBounce);
    }

    public void UpdateBars(float percentage)
    {
        // Scales the share to tenths, and a bar is shown while the remainder is still at least
        // zero. So 0.35 shows four bars (3.5, 2.5, 1.5, 0.5), and 0 still shows one.
        float barsLeftToShow = percentage * 10;
        foreach (GameObject bar in _bars)
        {
            bool showBar = false;
            if (barsLeftToShow >= 0.0f)
            {
                showBar = true;
                --barsLeftToShow;
            }
            bar.SetActive(showBar);
        }
        // Called after visibility changes so the layout group can update.
        _myLayoutGroupToggler.ToggleLayoutGroup();
    }
    public void SetupMyColor(Constants.RecordAndDancerColors color)
    {
        Color neededColor = SupportClass.ResolveColor(color);
        foreach (GameObject bar in _bars)
        {
            bar.GetComponent<Image>().color = neededColor;
        }
    }
}
