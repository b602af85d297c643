/*
 * Button that shows its reward amount each time it becomes active and opens the ad dialog for that
 * reward when pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdCarScript : MonoBehaviour
{
    [SerializeField]
    private Text _cashAmountText;

    [SerializeField]
    private Constants.AdRewards _adReward;

    private void OnEnable()
    {
        ShowReward();

        // Keeps the Animator's state across disable and re-enable instead of resetting it.
        GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
    }

    public void OnButtonPressed()
    {
        AdDialogMenu.Show(_adReward);
    }

    private void ShowReward()
    {
        switch (_adReward)
        {
            case Constants.AdRewards.Cash:
                // Cash gets a trailing dollar sign, so 150 shows as "150$". Gems show the bare
                // number, and any other reward type throws.
                _cashAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(_adReward) + "$";
                break;
            case Constants.AdRewards.Gems:
                _cashAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(_adReward).ToString();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
