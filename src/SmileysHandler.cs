/*
 * Shows up to max smiley images, the first amount of them full and the rest empty, with both
 * counts clamped to the array. For example, amount 3 and max 5 with six images enables images 0–4:
 * 0–2 full, 3–4 empty. Image 5 is left untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmileysHandler : MonoBehaviour
{
    [SerializeField]
    private Sprite _emptySmiley;

    [SerializeField]
    private Sprite _fullSmiley;

    [SerializeField]
    private Image[] _smileys;

    public void SetupSmileys(int amount, int max =5)
    {
        var tempMax = Mathf.Clamp(max, 0, _smileys.Length);

        for (int i = 0; i < tempMax; i++)
        {
            _smileys[i].enabled = true;
        }
        
        var tempAmount = Mathf.Clamp(amount, 0, tempMax);

        for (var i = 0; i < tempAmount; i++)
        {
            _smileys[i].sprite = _fullSmiley;
        }

        for (var i = tempAmount; i < tempMax; i++)
        {
            _smileys[i].sprite = _emptySmiley;
        }
    }
}
