/*
 * Flashes the colour of its object's renderer between its own colour and a flash colour, after a
 * wait for a time or until stopped, and restores its own colour afterwards.
 */
using System.Collections;
using UnityEngine;

public class ObjectFlasherScript : MonoBehaviour
{
    [SerializeField] private Color _flashColor = Color.white;
    [SerializeField] private float _flashIntervalSeconds = .25f;

    private Renderer _renderer;
    private Color _originalColor;
    private Coroutine _flashing;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
        _originalColor = _renderer.material.color;
    }

    public void FlashObject(float waitSeconds, float durationSeconds)
    {
        StopFlashing();
        _flashing = StartCoroutine(Flash(waitSeconds, durationSeconds, _flashColor));
    }

    /// <summary>
    /// The default colour flashes the flasher's own flash colour.
    /// </summary>
    public void FlashUntilStopped(Color color)
    {
        StopFlashing();
        _flashing = StartCoroutine(Flash(0, float.MaxValue, color == default(Color) ? _flashColor : color));
    }

    public void StopFlashing()
    {
        if (_flashing != null)
            StopCoroutine(_flashing);
        _flashing = null;
        _renderer.material.color = _originalColor;
    }

    private IEnumerator Flash(float waitSeconds, float durationSeconds, Color color)
    {
        yield return new WaitForSeconds(waitSeconds);

        var lit = false;
        for (var timer = 0f; timer < durationSeconds; timer += _flashIntervalSeconds)
        {
            lit = !lit;
            _renderer.material.color = lit ? color : _originalColor;
            yield return new WaitForSeconds(_flashIntervalSeconds);
        }

        _renderer.material.color = _originalColor;
        _flashing = null;
    }
}
