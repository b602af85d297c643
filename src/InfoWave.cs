/*
 * A row of beat indicators gathered from its children on Start. ShowInfoFrom shows a consecutive
 * run of them and returns the ones it showed; HideIndicators hides them all. When the flag is set,
 * the row's LayoutGroup is switched off after the first frame so the positions it computed stay
 * fixed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoWave : MonoBehaviour
{
    [SerializeField] private bool _turnOfLayout;
    private InfoBeatScript[] _infoBeats;

    private void Start()
    {
        GetInfoBeats();
        if (_turnOfLayout)
        {
            StartCoroutine(TurnOffLayoutGroup());
        }
    }

    private void GetInfoBeats()
    {
        _infoBeats = GetComponentsInChildren<InfoBeatScript>();
    }

    public List<InfoBeatScript> ShowInfoFrom(int from, int times, Sprite[] sprite)
    {
        var activatedInfobeats = new List<InfoBeatScript>();
        // Shows beats from through from + times - 1, e.g. from 8 and times 4 shows indices 8 to
        // 11; the range must fit within the child beats.
        for (var i = from; i < from + times; i++)
        {
            var beat = _infoBeats[i];
            beat.Show(sprite);
            activatedInfobeats.Add(beat);
        }

        return activatedInfobeats;
    }

    private void ShowIndicators()
    {
        foreach (var beat in _infoBeats)
        {
            beat.Show();
        }
    }

    public void HideIndicators()
    {
        foreach (var beat in _infoBeats)
        {
            beat.Hide();
        }
    }

    private IEnumerator TurnOffLayoutGroup()
    {
        // Waiting until frame end lets the layout place the beats once before it is disabled.
        yield return new WaitForEndOfFrame();
        GetComponent<LayoutGroup>().enabled = false;
    }
}
