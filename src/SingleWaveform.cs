/*
 * Colours a set of waveform line images in one call. When none are assigned it falls back to every
 * child Image. Optionally it turns off its LayoutGroup once the first frame ends, so the lines
 * keep their arranged positions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SingleWaveform : MonoBehaviour
{
    [SerializeField]
    private Image[] _lineImages;

    [SerializeField]
    private bool _turnOfLayout;

    private void Start()
    {
        if (_turnOfLayout)
            StartCoroutine(TurnOffLayoutGroup());
    }

    public void SetColor(Color color)
    {

        if(_lineImages.Length <=0) _lineImages = GetComponentsInChildren<Image>();

        //same color check
        if (_lineImages[_lineImages.Length - 1].color == color)
        {
            return;
        }
        
        foreach (Image lineImage in _lineImages)
        {
            lineImage.color = color;
        }
    }

    private IEnumerator TurnOffLayoutGroup()
    {
        // Waiting for the end of the frame lets the layout group arrange the children before it is
        // disabled.
        yield return new WaitForEndOfFrame();

        GetComponent<LayoutGroup>().enabled = false;
    }
}
