/*
 * Drives the city map screen. On Start it enables the mask, rolls for an ad car, locks or unlocks
 * clubs by the player's fame, starts the promo package countdown, hides the loading screen and
 * queues tutorial checks. Button handlers log a menu tap to analytics before opening the store,
 * home or club menus. Ad methods drive the drone's animator triggers and report each offer to
 * analytics, and leaving the map notifies AdDroneHandler. The promo loop re-reads the stored open
 * time every 17 seconds and swaps the package button between its arrived and waiting looks.
 */
using UnityEngine.UI.Extensions;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapMenu : SimpleMenu<MapMenu> {

	[SerializeField] ScrollRect _mapScrollRect;
	[SerializeField] List<UiClubHandler> _clubHandlers;
	[SerializeField] private RectMask2D _mapMask;

	[Header("ADs Related")]
	[SerializeField] public GameObject _adCar;
	[SerializeField] public GameObject _adDrone;
	[SerializeField] [Range(0, Constants.MaxPercentage)] private int _adOfferChancePercentage;
	public Animator _adDroneAnimator;

	[Header("Promo Package")]
	[SerializeField] int _hoursForNextArrival = 16;
	[SerializeField] private Text _packageArrivalText;
	[SerializeField] private Image _packageImage;
	[SerializeField] private Button _packageButton;
	private DateTime _tempPromoTime;
	[SerializeField] private Sprite _notArrivedSprite;
	[SerializeField] private Sprite _arrivedSprite;
	[SerializeField] private GameObject _packageShineGameObject;


	void Start() {
		_mapMask.enabled = true;
		
		DrawAd();
		SetupClubs();
		StartCoroutine(PromoTimerUpdateLoop());
		LoadingUiHandler.Instance.Hide();


		// Tutorial checks run only when a TutorialChecker exists; everything above in Start runs
		// either way.
		if (TutorialChecker.Instance == null) return;
		TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.NameAsking);
		TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Gig);
		TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.BackFromGig);
	}

	void OnEnable() {
		StartCoroutine(PromoTimerUpdateLoop());
	}

	protected override void OnDestroy() {
		// AdDroneHandler is notified before the base OnDestroy runs.
		AdDroneHandler.Instance.CityLeft();
		base.OnDestroy();
	}

	#region Back button

	public override void OnBackPressed() {
		Quit();
	}

	private static void Quit() {
		Application.Quit();
	}

	#endregion

	#region Record Store

	public void RecordStoreClicked() {
		AnalyticsHandler.Instance.MainMenuItemTapped();
		StoreMenu.Show();
	}

	#endregion

	#region Home

	public void HomeClicked() {
		AnalyticsHandler.Instance.MainMenuItemTapped();
		HomeMenu.Show();
	}

	#endregion

	#region Manager

	public void ManagerHouseClicker() {
		AnalyticsHandler.Instance.MainMenuItemTapped();
	}
	#endregion


	public void ClubClicked() {
		AnalyticsHandler.Instance.MainMenuItemTapped();
		// Opens Constants.Clubs.SmallClub, but only after the fame check in ShowClubMenu passes.
		ShowClubMenu(Constants.Clubs.SmallClub);
	}

	public void SmallClubClicked() {
		AnalyticsHandler.Instance.MainMenuItemTapped();
		// Opens Constants.Clubs.LocalPub through the same fame check.
		ShowClubMenu(Constants.Clubs.LocalPub);
	}

	/// <summary>
	/// Unlock clubs if player has enough fame. Processed on Start.
	/// </summary>
	private void SetupClubs() {
		// Fame entry i pairs with _clubHandlers[i], so the handler list needs at least as many
		// entries as there are fame values. CloseClub gets the 1-based club number: index 2 passes
		// 3.
		var requiredFameValues = GigSetupHandler.Instance.FameToUnlockClubs;
		for (var i = 0; i < requiredFameValues.Count; i++) {
			// Should unlock the club
			if (requiredFameValues[i] <= GameDataHandler.Instance.PlayerData.Fame) {
				_clubHandlers[i].OpenClub();
				continue;
			}

			// Should lock the club
			_clubHandlers[i].CloseClub(i + 1);
		}
	}

	/// <summary>
	/// Open selected club if unlocked
	/// </summary>
	private void ShowClubMenu(Constants.Clubs club) {
		// Club enum values are treated as 1-based, so a club with value 1 reads
		// FameToUnlockClubs[0]. A club whose fame requirement is not met is ignored without
		// feedback.
		if (GigSetupHandler.Instance.FameToUnlockClubs[(int)club - 1] <= GameDataHandler.Instance.PlayerData.Fame) {
			ClubMenu.Show(club);
		}
	}


	#region Ad stuff

	private void DrawAd() {
		HideAdCar();

		// Until the ad tutorial stage is completed, no car is rolled and CityStarted is never
		// called; the tutorial check is asked to start instead.
		var adTutorialCompleted = GameDataHandler.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Ad);
		if (!adTutorialCompleted) {
			if (TutorialChecker.Instance != null) TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Ad); // start tutorial for ads
			return;
		}

		// The integer Random.Range excludes its upper bound, giving MaxPercentage equally likely
		// values. A chance of 0 never shows the car, and a chance equal to MaxPercentage always
		// does.
		if (UnityEngine.Random.Range(0, Constants.MaxPercentage) < _adOfferChancePercentage) {
			_adCar.SetActive(true);
			AnalyticsHandler.Instance.AdOffered(rewarded: AdsManager.Instance.IsAdRewarded(), network: AdsManager.Instance.CurrentAdvertisingNetwork, placementId: AdsManager.Instance.PlacementId.ToString(), adSource: AnalyticsHandler.AdSource.Car);
		}

		AdDroneHandler.Instance.CityStarted();
	}

	public void HideAdCar() {
		_adCar.SetActive(false);
	}

	public void HideAdDrone() {
		// The trigger is set only while the animator reports it unset, so repeated calls do not
		// set it twice.
		if (!_adDroneAnimator.GetBool("InstantOut")) {
			_adDroneAnimator.SetTrigger("InstantOut");
		}
		AdDroneHandler.Instance.DroneHiddenFromAd();
	}

	public void CenterOnAdOffer(float secondsToWait) {
		// Jumps the scroll view to normalized position zero and shows the car. After the delay,
		// WaitAndScroll calls the ScrollRectTweener on the same scroll rect.
		_mapScrollRect.normalizedPosition = Vector2.zero;
		_adCar.SetActive(true);
		AnalyticsHandler.Instance.AdOffered(rewarded: AdsManager.Instance.IsAdRewarded(), network: AdsManager.Instance.CurrentAdvertisingNetwork, placementId: AdsManager.Instance.PlacementId.ToString(), adSource: AnalyticsHandler.AdSource.Car);
		StartCoroutine(WaitAndScroll(secondsToWait));
	}

	private IEnumerator WaitAndScroll(float secondsToWait) {
		yield return new WaitForSeconds(secondsToWait);
		_mapScrollRect.GetComponent<ScrollRectTweener>().ScrollHorizontal(0.5f, 6);
	}

	public void DroneFlyIn() {
		if (!_adDroneAnimator.GetBool("FlyIn")) {
			_adDroneAnimator.SetTrigger("FlyIn");
		}

		AnalyticsHandler.Instance.AdOffered(rewarded: AdsManager.Instance.IsAdRewarded(), network: AdsManager.Instance.CurrentAdvertisingNetwork, placementId: AdsManager.Instance.PlacementId.ToString(), adSource: AnalyticsHandler.AdSource.Drone);
	}

	public void DroneFlyOut() {
		if (!_adDroneAnimator.GetBool("FlyOut")) {
			_adDroneAnimator.SetTrigger("FlyOut");
		}
	}

	#endregion


	#region Promo Package Delivery
	private IEnumerator PromoTimerUpdateLoop() {
		// Placeholder text and the not-arrived look stay up for three end-of-frame waits before
		// the first real update.
		_packageArrivalText.text = "Checking\nDelivery Time...";
		PackageNotArrived();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UpdatePromoTimer();

		while (true) {
			yield return new WaitForSeconds(17f);
			UpdatePromoTimer();
		}
	}

	private void UpdatePromoTimer() {

		_tempPromoTime = DateTime.Now;
		var promoOpenedTime = GameDataHandler.Instance.GetPromoPackageOpened();

		// With the package opened at 08:00 and 16 hours, arrival is midnight. At 23:30 the span is
		// 30 minutes, and once the span is at or below zero the button becomes collectable.
		var span = promoOpenedTime.AddHours(_hoursForNextArrival) - DateTime.Now;

		if (span.TotalSeconds <= 0) {
			PackageArrived();
			_packageArrivalText.text = "TAP TO\nCollect!";
		}
		else {
			PackageNotArrived();
			_packageArrivalText.text = "Arrives in:\n" + span.GetTimeHoursMinutesAsString();
		}
	}

	private void PackageNotArrived() {
		// Changes happen only on the transition away from interactable, so calling this every tick
		// does not reset the sprite or shine repeatedly.
		if (!_packageButton.interactable) {
			return;
		}

		_packageButton.interactable = false;
		_packageImage.sprite = _notArrivedSprite;
		_packageShineGameObject.SetActive(false);
	}

	private void PackageArrived() {
		// This mirrors PackageNotArrived: the arrived look is applied only when the button is not
		// yet interactable.
		if (_packageButton.interactable) {
			return;
		}

		_packageButton.interactable = true;
		_packageImage.sprite = _arrivedSprite;
		_packageShineGameObject.SetActive(true);
	}

	public void OnClickPromoPackage() {
		PromoPackageMenu.Show();
	}
	#endregion


}
