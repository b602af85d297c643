/*
 * The store's tab bar: marks the button of the tab that is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NaviBarHandler : MonoBehaviour
{
    [SerializeField] private Image[] _pageButtonImages;
    [SerializeField] private Color _highlightColor = Color.white;
    [SerializeField] private Color _normalColor = Color.gray;

    public void HighlightPageButton(int page)
    {
        for (var i = 0; i < _pageButtonImages.Length; i++)
        {
            _pageButtonImages[i].color = i == page ? _highlightColor : _normalColor;
        }
    }
}
