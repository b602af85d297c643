/*
 * Confirmation dialog for watching a rewarded video ad. Show opens the menu, then fills it with
 * the amount and currency icon for the chosen reward type. The type is stored so the yes button
 * asks AdsManager to play the ad for that same reward. Any reward type other than cash or gems
 * throws while the dialog is being set up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AdDialogMenu : Menu<AdDialogMenu>
{
    [SerializeField]
    private Text _rewardAmountText;

    [SerializeField]
    private Text _rewardPatternText;

    [SerializeField]
    private Image _rewardCurrencyImage;

    [SerializeField]
    private Sprite _cashSprite;
    [SerializeField]
    private Sprite _gemSprite;

    /// <summary>
    /// Set only by SetupADExplanation and read when the yes button is pressed.
    /// </summary>
    private Constants.AdRewards _currentRewardType;

    public static void Show(Constants.AdRewards rewardType)
    {
        Open();
        Instance.SetupADExplanation(rewardType);
    }

    public static void Hide()
    {
        Close();
    }

    public void OnYesButtonPressed()
    {
        Singleton<AdsManager>.Instance.ShowVideoAd(_currentRewardType, -1);
    }

    private void SetupADExplanation(Constants.AdRewards rewardType)
    {
        _currentRewardType = rewardType;

        switch (rewardType)
        {
            case Constants.AdRewards.Cash:
                // For cash, a line such as "x 12 =" is built from the total owned stars and shown
                // ahead of the amount.
                _rewardPatternText.text = "x " + Singleton<GameDataHandler>.Instance.GetAllOwnedStars() + " =";
                _rewardAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(rewardType).ToString();
                _rewardCurrencyImage.sprite = _cashSprite;
                break;
            case Constants.AdRewards.Gems:
                // For gems, the pattern line is hidden and only the amount and the gem icon are
                // shown.
                _rewardPatternText.gameObject.SetActive(false);
                _rewardAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(rewardType).ToString();
                _rewardCurrencyImage.sprite = _gemSprite;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(rewardType), rewardType, null);
        }
    }
}
