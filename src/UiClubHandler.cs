/*
 * Shows a venue as open or locked. Opening hides the info text and shows the open neon sprite.
 * Locking writes the fame that GigSetupHandler requires for that club id and shows the closed
 * sprite. Each part is skipped when its text or sprite is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiClubHandler : MonoBehaviour
{
  [SerializeField] private Image _neonSignImage;
  [SerializeField] private Text _infoText;
  [SerializeField] private Sprite _neonSignClosedSprite;
  [SerializeField] private Sprite _neonSignOpenSprite;

  public void OpenClub ()
  {
    if (_infoText != null)
      _infoText.enabled = false;

    if (_neonSignOpenSprite != null)
      _neonSignImage.sprite = _neonSignOpenSprite;
  }

  public void CloseClub (int clubId)
  {
    if (_infoText != null)
    {
      // say how much fame until we unlock it
      _infoText.text = "Unlocks with " + Singleton<GigSetupHandler>.Instance.GetFameRequirementsForClubById (clubId) + " FAME";
      _infoText.enabled = true;
    }

    if (_neonSignClosedSprite != null)
      _neonSignImage.sprite = _neonSignClosedSprite;
  }
}
