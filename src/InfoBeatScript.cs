/*
 * Drives one beat indicator: Show enables its image and line, resets the tint to white, optionally
 * loads a sprite sequence and restarts a coroutine that steps to the next sprite every 0.4 seconds
 * while the image stays enabled. Hide disables both parts; Fail tints the image red, but only
 * while something is visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InfoBeatScript : MonoBehaviour
{
    [SerializeField] private Image _indicatorImage;
    [SerializeField] private Image _indicatorLine;
    private Sprite[] _sprites;
    private const float TimeBetweenSprites = 0.4f;

    public void Show(Sprite[] indicatorSprite = null)
    {
        _sprites = indicatorSprite;
        if (_sprites != null)
        {
            // A non-null array needs at least one sprite; with null the current sprite is kept and
            // the animation loop changes nothing.
            _indicatorImage.sprite = _sprites[0];
        }

        _indicatorImage.enabled = true;
        _indicatorLine.enabled = true;
        _indicatorImage.color = Color.white;
        // Stops any running loop so repeated Show calls never leave two loops stepping the same
        // image.
        StopAllCoroutines();
        StartCoroutine(Animate());
    }

    public void Hide()
    {
        if (!_indicatorImage.enabled && ! _indicatorLine.enabled) { return; }
        _indicatorImage.enabled = false;
        _indicatorLine.enabled = false;
    }

    public void Fail()
    {
        if (!_indicatorImage.enabled && ! _indicatorLine.enabled) { return; }
        _indicatorImage.color = Color.red;
    }
    
    private IEnumerator Animate()
    {
        var index = 0;
        // Enabled state is checked only after each wait, so the loop ends on the first check after
        // Hide.
        while (_indicatorImage.enabled)
        {
            yield return new WaitForSeconds(TimeBetweenSprites);
            index++;
            // Wraps the frame index; with three sprites the shown frames go 0, 1, 2, 0, 1 and so
            // on.
            if (_sprites != null && index >= _sprites.Length)
            {
                index = 0; 
            }

            if (_sprites != null)
            {
                _indicatorImage.sprite = _sprites[index];
            }

        }
    }
}
