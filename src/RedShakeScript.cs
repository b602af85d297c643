using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes a Text toward LerpToColor and jiggles a RectTransform sideways. It runs either for
/// AnimDuration or until StopRedShake clears _animating. Both coroutines need TextToUse and
/// ImageToUseTransform; if either is missing they simply end. _animating blocks a second start
/// while one run is active. ResetAnimComponents restores the captured colour and x position, and it
/// also runs when the object is disabled.
/// </summary>
public class RedShakeScript : MonoBehaviour
{
    public Color LerpToColor = Color.red;
    public RectTransform ImageToUseTransform;
    public Text TextToUse;
    public float AnimDuration = 2f;

    private bool _animating;
    private Color _startingColor;
    private float _imageStartingX;

    /// <summary>
    /// The colour captured here is the one every reset restores. A colour change made while the
    /// object stays enabled is not seen.
    /// </summary>
    private void OnEnable()
    {
        if (TextToUse != null)
            _startingColor = TextToUse.color;
        if (ImageToUseTransform != null)
            _imageStartingX = ImageToUseTransform.anchoredPosition.x;
    }

    private void OnDisable()
    {
        ResetAnimComponents();
    }

    public void RedShake()
    {
        if(_animating) return;
        
        StartCoroutine(RedShakeIEnumerator());
    }

    private IEnumerator RedShakeIEnumerator()
    {

        _animating = true;
        
        if (TextToUse != null && ImageToUseTransform != null)
        {

            // Re-read at each start, so an image that was moved shakes around its current spot.
            _imageStartingX = ImageToUseTransform.anchoredPosition.x;
            
            float timer = 0;
            
            //animate
            while (timer < AnimDuration && _animating)
            {
                timer += Time.deltaTime;

                TextAnim(_startingColor, timer);
                ImageAnim(_imageStartingX, timer);

                yield return null;
            }

            //reset to original
            ResetAnimComponents();
        }

        _animating = false;
    }

    public void RedShakeUntilStopped()
    {
        if(_animating) return;
        
        StartCoroutine(RedShakeUntilStoppedEnumerator());
    }

    public void StopRedShake()
    {
        _animating = false;
    }

    private IEnumerator RedShakeUntilStoppedEnumerator()
    {

        _animating = true;
        
        if (TextToUse != null && ImageToUseTransform != null)
        {

            _imageStartingX = ImageToUseTransform.anchoredPosition.x;
            
            float timer = 0;
            
            //animate
            while (_animating)
            {
                timer += Time.deltaTime;

                TextAnim(_startingColor, timer);
                ImageAnim(_imageStartingX, timer);

                yield return null;
            }

            //reset to original
            ResetAnimComponents();
        }

        _animating = false;
        yield return null;
    }

    private void TextAnim(Color startingColor, float timer)
    {
        // PingPong(timer * 5, 1) goes 0 to 1 and back every 0.4 s, so the text flashes about 2.5
        // times a second.
        TextToUse.color = Color.Lerp(startingColor, LerpToColor, Mathf.PingPong(timer * 5, 1));
    }

    private void ImageAnim(float startingPos, float timer)
    {
        // PingPong(timer * 100, 10) runs 0 to 10; minus 5 gives an offset of -5 to +5 units around
        // the start. One full back-and-forth takes 0.2 s.
        ImageToUseTransform.anchoredPosition = new Vector2(startingPos - 5 + Mathf.PingPong(timer * 100,10), ImageToUseTransform.anchoredPosition.y);
    }

    private void ResetAnimComponents()
    {
        _animating = false;
        if (TextToUse != null)
            TextToUse.color = _startingColor;
        if (ImageToUseTransform != null)
            ImageToUseTransform.anchoredPosition = new Vector2(_imageStartingX, ImageToUseTransform.anchoredPosition.y);
    }
    
}
