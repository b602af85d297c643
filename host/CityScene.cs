// The city scene (build index 0) as Unity's scene file would hold it: the services, a camera, an event system and
// a canvas whose MenuManager holds the menus as prefabs (map first), each with its inspector values and every
// button wired to the handler the scene gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// Builds the city scene from code: Build makes the services and the scene-wide objects, then
    /// gives the canvas's MenuManager one prefab per menu, each assembled by a private builder
    /// below from the Content it is handed. The helpers in the Shapes region create the named child
    /// objects (buttons, labels, pictures, sliders, scrollers, counters) that those builders wire
    /// together.
    /// </summary>
    public static class CityScene
    {
        public static void Build(Content content)
        {
            // The services are built from the same content before any object of the scene exists.
            Services.Build(content);
            // The "MainCamera" tag is what makes this camera reachable through Camera.main.
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            new GameObject("ForceFPS", typeof(ForceFPS));
            new GameObject("EventSystem", typeof(EventSystem));
            // The MenuManager sits on the object that holds the Canvas; the array order below is
            // the order MenuPrefabs gets, with the map at index 0.
            var manager = new GameObject("Canvas", typeof(Canvas)).AddComponent<MenuManager>();
            manager.MenuPrefabs.AddRange(new Menu[]
            {
                MapMenuPrefab(content), HomeMenuPrefab(), StoreMenuPrefab(content), ClubMenuPrefab(), InfoMenuPrefab(content),
                AdDialogMenuPrefab(), TutorialMenuPrefab(), PromoPackageMenuPrefab(content)
            });
        }

        /// <summary>
        /// The map's buttons, clubs, ad vehicles and package are children of the scroll view's
        /// content, so they scroll with the map. The counters and the version text hang from the
        /// menu root and stay in place.
        /// </summary>
        static MapMenu MapMenuPrefab(Content content)
        {
            var menu = MenuPrefab<MapMenu>("MapMenu", true);
            var root = menu.gameObject;
            // Scroller finds "MapScrollRect" and sets its content to the child
            // "MapScrollRectContent".
            var scroll = Scroller<ScrollRect>(root, "MapScrollRect");
            scroll.gameObject.AddComponent<ScrollRectTweener>();
            var map = scroll.content.gameObject;
            Tap(map, "StoreButton", menu.RecordStoreClicked);
            Tap(map, "HomeButton", menu.HomeClicked);
            Tap(map, "ManagerButton", menu.ManagerHouseClicker);
            root.Child("VersionText", typeof(Text), typeof(VersionCheckerScript));
            // Club1 opens through SmallClubClicked and Club2 through ClubClicked; the list order
            // is the order _clubHandlers gets.
            var clubs = new List<UiClubHandler> { Club(map, "Club1", menu.SmallClubClicked), Club(map, "Club2", menu.ClubClicked) };
            var package = Tap(map, "PromoPackageButton", menu.OnClickPromoPackage);
            // The car offers cash and starts inactive. The drone offers gems and stays active; its
            // DroneFlight's Awake switches off its graphics and selectables until a FlyIn trigger
            // arrives.
            menu._adCar = AdVehicle(map, "AdCar", Constants.AdRewards.Cash);
            menu._adCar.SetActive(false);
            menu._adDrone = AdVehicle(map, "AdDrone", Constants.AdRewards.Gems);
            // This is the Animator AdVehicle added; triggers set on it are what DroneFlight's
            // Update reads each frame.
            menu._adDroneAnimator = menu._adDrone.GetComponent<Animator>();
            // DroneFlight is added only after AdVehicle has put the Animator on the drone, because
            // its Update fetches that Animator with GetComponent.
            menu._adDrone.AddComponent<DroneFlight>();
            foreach (var (name, field) in new[] { ("NameText", "DjName"), ("FameText", "Fame"), ("CashText", "Cash"), ("GemsText", "Gems") })
            {
                // Each field name must match a member of UpdateTextElement's TextFieldType;
                // Counter parses it with Enum.Parse.
                Counter(root, name, field);
            }
            // _mapMask is a RectMask2D on the scroll view, which clips the map to the view's
            // rectangle. By default the content gives a 40 percent ad offer chance and 16 hours
            // between package arrivals. The package button's own image is passed as _packageImage,
            // together with one sprite for each arrival state.
            menu.Set("_mapScrollRect", scroll).Set("_clubHandlers", clubs).Set("_mapMask", scroll.gameObject.AddComponent<RectMask2D>())
                .Set("_adOfferChancePercentage", content.AdOfferChancePercentage).Set("_hoursForNextArrival", content.PromoPackageHours)
                .Set("_packageArrivalText", Label(package.gameObject, "PackageArrivalText")).Set("_packageImage", package.image)
                .Set("_packageButton", package).Set("_notArrivedSprite", Art("PackageNotArrived")).Set("_arrivedSprite", Art("PackageArrived"))
                .Set("_packageShineGameObject", Picture(package.gameObject, "PackageShine").gameObject);
            return menu;
        }

        static UiClubHandler Club(GameObject map, string name, UnityAction onClick)
        {
            // The club is a button on the map; its neon sign and info label are its children, for
            // example "Club1Neon" and "Club1Info".
            var club = Tap(map, name, onClick).gameObject;
            return club.AddComponent<UiClubHandler>().Set("_neonSignImage", Picture(club, name + "Neon")).Set("_infoText", Label(club, name + "Info"))
                .Set("_neonSignClosedSprite", Art("NeonClosed")).Set("_neonSignOpenSprite", Art("NeonOpen"));
        }

        /// <summary>The ad car (cash) or the ad drone (gems): an animated button opening the ad dialog, showing its reward.</summary>
        static GameObject AdVehicle(GameObject map, string name, Constants.AdRewards reward)
        {
            // No handler is given here, so Clickable adds no listener; the only listener is added
            // below, once the AdCarScript whose method it calls exists.
            var button = Tap(map, name);
            button.gameObject.AddComponent<Animator>();
            // The reward label is named after the vehicle, for example "AdCarReward" or
            // "AdDroneReward".
            var ad = button.gameObject.AddComponent<AdCarScript>().Set("_cashAmountText", Label(button.gameObject, name + "Reward")).Set("_adReward", reward);
            button.onClick.AddListener(ad.OnButtonPressed);
            return button.gameObject;
        }

        static HomeMenu HomeMenuPrefab()
        {
            // HomeMenu gets a Canvas of its own on its root.
            var menu = MenuPrefab<HomeMenu>("HomeMenu", true);
            var root = menu.gameObject;
            root.AddComponent<Canvas>();
            var background = Picture(root, "HomeBackground");
            ((RectTransform)background.transform).sizeDelta = new Vector2(2000, 1000);
            var pages = Scroller<ScrollRect>(root, "HomeScrollRect");
            var snap = pages.gameObject.AddComponent<ScrollSnap>();
            snap.StartingPage = 1;
            // Every change of the pages' scroll position is passed on to MoveBackground.
            pages.onValueChanged.AddListener(menu.MoveBackground);
            var bagsPage = pages.content.gameObject.Child("BagsPage");
            Tap(pages.content.gameObject.Child("HomePage"), "BagsButton", menu.RecordBagButtonClicked);
            Tap(root, "HomeBackButton", menu.OnBackPressed);
            var spot = RecordItemPrefab("BagSpot");
            // Range(1, 2) yields 1 and 2, so RecordBag1 pairs with Bag1FillText and RecordBag2
            // with Bag2FillText. Both bags share the one BagSpot prefab, and their fill labels are
            // children of the page, not of the bags.
            var bags = Enumerable.Range(1, 2).Select(i => bagsPage.Child<UIBagHandler>("RecordBag" + i)
                .Set("_itemPrefab", spot).Set("_fillmentText", Label(bagsPage, $"Bag{i}FillText"))).ToList();
            // The collection page is a separate prefab whose tiles come from a second record item
            // prefab, "CollectionRecord"; the menu is given the page's GameObject, not the script.
            var page = Engine.CreatePrefab("CollectionPage").AddComponent<CollectionPageScript>().Set("_collectionItemPrefab", RecordItemPrefab("CollectionRecord"));
            var sorting = Tap(bagsPage, "SortingButton", menu.SortingButtonClicked);
            return menu.Set("_mainScrollRect", pages).Set("_mainScrollSnap", snap).Set("_backgroundTransform", background.transform)
                .Set("_recordBags", bags).Set("_collectionPagePrefab", page.gameObject)
                .Set("_collectionScrollRect", Scroller<ScrollRect>(bagsPage, "CollectionScrollRect"))
                .Set("_collectedAmountText", Label(bagsPage, "CollectedText")).Set("_activeRecordHandler", ActiveRecord(root, menu))
                .Set("_sortingButtonText", Label(sorting.gameObject, "SortingText"));
        }

        /// <summary>A record tile of the collection or a bag spot.</summary>
        static GameObject RecordItemPrefab(string name)
        {
            // RecordItemPrefab serves both bag spots and collection tiles: the clickable root's
            // own image is _myImage, the "Data" child holds the stats, and "Indicator" holds the
            // clickable marker.
            var root = Engine.CreatePrefab(name);
            var item = root.AddComponent<CollectionItemScript>();
            var button = Clickable(root, item.RecordClicked);
            var data = root.Child("Data");
            var indicator = root.Child("Indicator");
            // The indicator starts inactive; its image is still found below, because Picture looks
            // it up by name.
            indicator.SetActive(false);
            item.Set("_myImage", button.image).Set("_rarityText", Label(data, "Rarity")).Set("_levelText", Label(data, "Level"))
                .Set("_fillmentSlider", Bar(data, "CopiesSlider")).Set("_fillmentText", Label(data, "Copies"))
                .Set("_upgradeArrowImage", Picture(data, "UpgradeArrow")).Set("_dataParent", data).Set("_clickableIndiParent", indicator)
                .Set("_clickableIndiImage", Picture(indicator, "IndicatorImage"))
                .Set("_emptySprite", Art("EmptySpot")).Set("_replaceSprite", Art("Replace")).Set("_insertSprite", Art("Insert"));
            return root;
        }

        /// <summary>The card of the record picked at home, with its info and remove buttons; tapping the card hides it.</summary>
        static BagActiveRecordHandler ActiveRecord(GameObject home, HomeMenu menu)
        {
            // The card is a child of the handler's object, gets its own Canvas and starts
            // inactive. Tapping it calls the home menu, while its info and remove buttons call the
            // handler.
            var handler = home.Child<BagActiveRecordHandler>("ActiveRecord");
            var card = Tap(handler.gameObject, "ActiveRecordCard", menu.ActivatedRecordClicked).gameObject;
            card.AddComponent<Canvas>();
            card.SetActive(false);
            Tap(card, "InfoButton", handler.InfoUpgradeButtonClicked);
            // The card object itself is stored as _parent.
            return handler.Set("_parent", card).Set("_removeButton", Tap(card, "RemoveButton", handler.RemoveButtonClicked).gameObject)
                .Set("_artistNameText", Label(card, "ActiveArtist")).Set("_rarityText", Label(card, "ActiveRarity"))
                .Set("_levelText", Label(card, "ActiveLevel")).Set("_recordImage", Picture(card, "ActiveRecordImage"));
        }

        static StoreMenu StoreMenuPrefab(Content content)
        {
            // The Store component sits on the same root as StoreMenu; the menu drives the tabs and
            // the Store drives the items.
            var menu = MenuPrefab<StoreMenu>("StoreMenu", true);
            var root = menu.gameObject;
            var store = root.AddComponent<Store>();
            // Counter returns the Text, and Shaking adds the red shake to it together with its
            // icon, "StoreCashTextIcon" or "StoreGemsTextIcon".
            store.Set("_redShakeCash", Shaking(Counter(root, "StoreCashText", "Cash"))).Set("_redShakeGems", Shaking(Counter(root, "StoreGemsText", "Gems")));
            var tabs = Scroller<ScrollRect>(root, "StoreTabs");
            var snap = tabs.gameObject.AddComponent<ScrollSnap>();
            // PageScrolled is an extension method bound to this menu: it drops the scroll position
            // and calls OnPageScrollValueChanged.
            tabs.onValueChanged.AddListener(menu.PageScrolled);
            // The pages array keeps this order, so index 0 is records, 1 is gems and 2 is bundles,
            // as used below.
            var pages = new[] { "RecordsPage", "GemsPage", "BundlesPage" }.Select(n => tabs.content.gameObject.Child(n, typeof(LayoutElement), typeof(ElementScreenSizerScript))).ToArray();
            var navi = root.Child<NaviBarHandler>("NaviBar");
            // Each tab button changes the snap to its own page index, and their images go to the
            // navigation bar in the same order.
            var tabButtons = new[] { Tap(navi.gameObject, "RecordsTab", snap.ShowPage0), Tap(navi.gameObject, "GemsTab", snap.ShowPage1), Tap(navi.gameObject, "BundlesTab", snap.ShowPage2) };
            navi.Set("_pageButtonImages", tabButtons.Select(b => b.image).ToArray());
            menu.Set("_tabsScrollSnap", snap).Set("_naviBarHandler", navi);
            Tap(root, "StoreBackButton", menu.OnBackPressed);
            store.Set("_headerText", Label(pages[0], "StoreHeaderText"));
            Tap(pages[0], "RestockButton", store.OnClickRestockButton);
            // The gems list uses ScrollRectEx; its content object is passed again on its own as
            // _gemsCashContent.
            var gems = Scroller<ScrollRectEx>(pages[1], "GemsScrollRect");
            // With the default content, half the store's records are drawn as deals, one item is
            // free and a restock costs 20 gems.
            store.Set("_storeItemPrefab", StoreItemPrefab("StoreItem")).Set("_bundleItemPrefab", BundleItemPrefab("BundleItem"))
                .Set("_buyDialog", BuyDialog(root)).Set("_recordsScrollRect", Scroller<ScrollRectEx>(pages[0], "RecordsScrollRect"))
                .Set("_itemsForSale", content.RecordStoreItems).Set("_gemsToCashScrollRect", gems)
                .Set("_gemsToCashItemsForSale", content.GemsToCashItems).Set("_gemsCashContent", gems.content)
                .Set("_firstBundleContent", pages[2].Child("FirstBundleContent").transform).Set("_bundleContent", pages[2].Child("BundlesContent").transform)
                .Set("_percentageToDrawFromAllRecords", content.StoreDealsShare).Set("_amountOfFreebies", content.StoreFreebies)
                .Set("_restockCurrency", Constants.CurrencyTypes.Gems).Set("_restockPrice", content.RestockGems);
            return menu;
        }

        /// <summary>
        /// Builds both the store's items and the buy dialog's item ("DialogItem"). The item's root
        /// is its button, and "OUT OF STOCK" is written into its label at creation.
        /// </summary>
        static GameObject StoreItemPrefab(string name)
        {
            var root = Engine.CreatePrefab(name);
            var item = root.AddComponent<StoreItem>();
            var button = Clickable(root, item.ItemClick);
            item.Set("_nameText", Label(root, "ItemName")).Set("_infoText", Label(root, "ItemInfo")).Set("_priceText", Label(root, "ItemPrice"))
                .Set("_priceImage", Picture(root, "PriceIcon")).Set("_outOfStockText", Label(root, "OutOfStock", "OUT OF STOCK"))
                .Set("_itemImage", Picture(root, "ItemImage")).Set("_button", button).Set("_stockAmountText", Label(root, "Stock"))
                .Set("_cashSprite", Art("Cash")).Set("_gemSprite", Art("Gem")).Set("_infoColorRecord", (Color32)Color.white)
                .Set("_infoColorGemsToCash", (Color32)Color.green);
            var bar = root.Child<UpgradeBarHandler>("UpgradeBar");
            bar.Set("_fillmentSlider", Bar(bar.gameObject, "UpgradeSlider")).Set("_fillmentText", Label(bar.gameObject, "UpgradeCopies"));
            // The upgrade bar and the freebie marker are set up first and then switched off; their
            // fields still point to them.
            bar.gameObject.SetActive(false);
            var freebie = root.Child("Freebie");
            Label(freebie, "FreebieText", "FREE");
            freebie.SetActive(false);
            item.Set("_freebieParent", freebie).Set("_upgradeBar", bar);
            return root;
        }

        /// <summary>
        /// The bundle tile's root is its button; the button and its image are passed to the item
        /// separately.
        /// </summary>
        static GameObject BundleItemPrefab(string name)
        {
            var root = Engine.CreatePrefab(name);
            var item = root.AddComponent<BundleStoreItem>();
            var button = Clickable(root, item.BundleItemClicked);
            item.Set("_myImage", button.image).Set("_priceText", Label(root, "BundlePrice")).Set("_discountText", Label(root, "BundleDiscount")).Set("_myButton", button);
            return root;
        }

        static BuyDialogScript BuyDialog(GameObject store)
        {
            // The dialog is a child of the store root and starts inactive; it gets its own item
            // and bundle prefabs, separate from the store's.
            var dialog = store.Child<BuyDialogScript>("BuyDialog");
            var go = dialog.gameObject;
            go.SetActive(false);
            Tap(go, "BuyYesButton", dialog.YesButtonClicked);
            Tap(go, "BuyNoButton", dialog.NoButtonClicked);
            // The question label is found here, and the two question strings are handed over with
            // it.
            return dialog.Set("_dialogItemPrefab", StoreItemPrefab("DialogItem")).Set("_bundleItemPrefab", BundleItemPrefab("DialogBundle"))
                .Set("_itemPlace", go.Child("BuyItemPlace").transform).Set("_questionText", Label(go, "BuyQuestion"))
                .Set("_buyQuestion", "Buy this item?").Set("_adQuestion", "Watch a video ad to get this record for free?");
        }

        static ClubMenu ClubMenuPrefab()
        {
            var menu = MenuPrefab<ClubMenu>("ClubMenu", true);
            var root = menu.gameObject;
            Tap(root, "ClubBackButton", menu.OnBackPressed);
            // Gig buttons are made from the prefab under "GigList"; the smiley counter shakes red
            // together with "SmileysTextIcon".
            return menu.Set("_buttonPrefab", GigButtonPrefab()).Set("_contentParent", root.Child("GigList").transform)
                .Set("_smileysRedShakeScript", Shaking(Counter(root, "SmileysText", "Smileys")));
        }

        static GameObject GigButtonPrefab()
        {
            var root = Engine.CreatePrefab("GigButton");
            var gig = root.AddComponent<ClubGigSelectionButtonScript>();
            var button = Clickable(root, gig.ButtonClicked);
            var smileys = root.Child<SmileysHandler>("Smileys");
            // ToArray runs the Select at once, so all three smiley images, Smiley1 to Smiley3,
            // exist and are disabled before the array is stored.
            smileys.Set("_emptySmiley", Art("SmileyEmpty")).Set("_fullSmiley", Art("SmileyFull")).Set("_smileys", Enumerable.Range(1, 3).Select(i =>
            {
                var smiley = Picture(smileys.gameObject, "Smiley" + i);
                smiley.enabled = false;
                return smiley;
            }).ToArray());
            var locked = root.Child("LockOverlay");
            var timer = root.Child("TimerOverlay");
            // The "StarsNeeded" label lives inside the lock overlay and "UnlockTimer" inside the
            // timer overlay, so both labels are hidden with them.
            gig.Set("_smileysHandler", smileys).Set("_rewardText", Label(root, "GigReward")).Set("_myImage", button.image)
                .Set("_playerNameText", Label(root, "GigPlayerName")).Set("_lockOverlay", locked).Set("_starsNeededText", Label(locked, "StarsNeeded"))
                .Set("_timerOverlay", timer).Set("_timerDialogText", Label(timer, "UnlockTimer"));
            locked.SetActive(false);
            timer.SetActive(false);
            return root;
        }

        static InfoMenu InfoMenuPrefab(Content content)
        {
            // The info menu passes false, so the menus beneath it are not disabled while it is
            // open.
            var menu = MenuPrefab<InfoMenu>("InfoMenu", false);
            var root = menu.gameObject;
            Tap(root, "InfoCloseButton", menu.OnBackPressed);
            var copies = Bar(root, "InfoCopiesSlider");
            var upgrade = Tap(root, "UpgradeButton", menu.OnUpgradeButtonPressed);
            Label(upgrade.gameObject, "UpgradeText", "UPGRADE");
            // The impact icons get this array, and the colour icons get a copy from ToArray, a
            // separate array holding the same four sprites.
            var fourSprites = Enumerable.Repeat(content.BlankSprite, 4).ToArray();
            return menu.Set("_recordSprite", Picture(root, "InfoRecordImage")).Set("_artistSongText", Label(root, "InfoArtistSong"))
                .Set("_levelText", Label(root, "InfoLevel")).Set("_upgradeArrowImage", Picture(root, "InfoUpgradeArrow"))
                .Set("_upgradeFillmentImage", copies.fillRect.GetComponent<Image>()).Set("_upgradeFillmentText", Label(copies.gameObject, "InfoCopies"))
                .Set("_upgradeFillmentSlider", copies).Set("_rarityText", Label(root, "InfoRarity")).Set("_descriptionText", Label(root, "InfoDescription"))
                .Set("_reachAmountText", Label(root, "InfoReach")).Set("_reachUpAmountText", Label(root, "InfoReachUp"))
                .Set("_impactImage", Picture(root, "InfoImpactIcon")).Set("_impactAmountText", Label(root, "InfoImpact"))
                .Set("_impactUpAmountText", Label(root, "InfoImpactUp")).Set("_colorImage", Picture(root, "InfoColorIcon"))
                .Set("_colorText", Label(root, "InfoColor")).Set("_otherInfoText", Label(root, "InfoOther")).Set("_upgradeButton", upgrade)
                .Set("_impactSprites", fourSprites).Set("_colorSprites", fourSprites.ToArray()).Set("_buttonSprite", content.BlankSprite)
                .Set("_inactiveButtonColor", Color.gray).Set("_inactiveTextColor", Color.gray);
        }

        static AdDialogMenu AdDialogMenuPrefab()
        {
            // The ad dialog also leaves the menus beneath enabled; its no button uses the same
            // handler as going back.
            var menu = MenuPrefab<AdDialogMenu>("AdDialogMenu", false);
            var root = menu.gameObject;
            Label(root, "AdQuestion", "Watch a video ad to get");
            Tap(root, "AdYesButton", menu.OnYesButtonPressed);
            Tap(root, "AdNoButton", menu.OnBackPressed);
            // Only the fixed question is written now; the amount and pattern labels start empty.
            return menu.Set("_rewardAmountText", Label(root, "AdRewardAmount")).Set("_rewardPatternText", Label(root, "AdRewardPattern"))
                .Set("_rewardCurrencyImage", Picture(root, "AdRewardIcon")).Set("_cashSprite", Art("Cash")).Set("_gemSprite", Art("Gem"));
        }

        /// <summary>The tutorial overlay of the city and the gig scenes (the menus beneath stay visible): manager and
        /// player bubbles, the name prompt and the full-screen "next" button.</summary>
        internal static TutorialMenu TutorialMenuPrefab()
        {
            var menu = MenuPrefab<TutorialMenu>("TutorialMenu", false);
            var root = menu.gameObject;
            var blocker = Picture(root, "ClickBlocker").gameObject;
            var manager = root.Child("Manager");
            var managerBubble = manager.Child("ManagerBubble");
            var playerBubble = root.Child("PlayerBubble");
            var prompt = root.Child("NamePrompt");
            // The full-screen next button forwards each tap to FrameClicked.
            var next = Tap(root, "NextButton", menu.FrameClicked).gameObject;
            // By default the tutorial waits one second per step and one second for a click,
            // flashes objects for three seconds and hands out 1000 cash.
            menu.Set("_managerParent", manager).Set("_playerBubbleParent", playerBubble).Set("_playerBubbleText", Label(playerBubble, "PlayerText"))
                .Set("_managerBubbleParent", managerBubble).Set("_managerBubbleText", Label(managerBubble, "ManagerText"))
                .Set("_namePromptParent", prompt).Set("_nameInputField", prompt.Child<InputField>("NameInput")).Set("_stepWaitTimeSeconds", 1f)
                .Set("_confirmButton", Tap(prompt, "ConfirmButton", menu.ConfirmClicked)).Set("_clickBlocker", blocker)
                .Set("_cashFromTutorial", 1000).Set("_clickButton", next).Set("_waitForClick", 1f).Set("_objectsFlashingTimeSeconds", 3f);
            // All six parts start inactive after their labels and fields have been set, so nothing
            // of the overlay shows when it is created.
            foreach (var hidden in new[] { blocker, manager, managerBubble, playerBubble, prompt, next })
            {
                hidden.SetActive(false);
            }
            return menu;
        }

        static PromoPackageMenu PromoPackageMenuPrefab(Content content)
        {
            // Hides the map, whose OnEnable checks the delivery time again once the package is closed.
            var menu = MenuPrefab<PromoPackageMenu>("PromoPackageMenu", true);
            var root = menu.gameObject;
            // PackageOpening fetches SimpleBoolScript with GetComponent, so both go on the same
            // root; after two seconds it turns the script's Enabled on.
            var closable = root.AddComponent<SimpleBoolScript>();
            root.AddComponent<PackageOpening>();
            Tap(root, "PromoCloseButton", menu.OnClickCloseButton);
            // The three record pictures are PromoRecord1 to PromoRecord3, in that list order.
            return menu.Set("_promoPackageValues", content.PromoPackage).Set("_cashAmountText", Label(root, "PromoCash"))
                .Set("_gemsAmountText", Label(root, "PromoGems")).Set("_simpleBoolScript", closable)
                .Set("_recordImages", Enumerable.Range(1, 3).Select(i => Picture(root, "PromoRecord" + i)).ToList());
        }

        #region Shapes

        static T MenuPrefab<T>(string name, bool hidesMenusBeneath) where T : Menu
        {
            // The map, home, store, club and promo menus pass true; the info, ad dialog and
            // tutorial menus pass false.
            var menu = Engine.CreatePrefab(name).AddComponent<T>();
            menu.DisableMenusUnderneath = hidesMenusBeneath;
            return menu;
        }

        static Button Clickable(GameObject go, UnityAction onClick)
        {
            // The Image goes on the same object as the Button; assigning button.image makes it the
            // button's target graphic.
            var button = go.AddComponent<Button>();
            button.image = go.AddComponent<Image>();
            // A null handler adds no listener, which lets a caller attach its own once its target
            // exists.
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        internal static Button Tap(GameObject parent, string name, UnityAction onClick = null) => Clickable(parent.Child(name), onClick);

        static Text Label(GameObject parent, string name, string text = "")
        {
            // Label gives every text an empty string unless one is passed.
            var label = parent.Child<Text>(name);
            label.text = text;
            return label;
        }

        static Image Picture(GameObject parent, string name) => parent.Child<Image>(name);

        static Slider Bar(GameObject parent, string name)
        {
            var slider = parent.Child<Slider>(name);
            // Image is a Graphic, so its object carries a RectTransform and this cast holds.
            slider.fillRect = (RectTransform)Picture(slider.gameObject, "Fill").transform;
            return slider;
        }

        static T Scroller<T>(GameObject parent, string name) where T : ScrollRect
        {
            var scroll = parent.Child<T>(name);
            // The content is the child named after the scroller plus "Content", for example
            // "HomeScrollRectContent".
            scroll.content = (RectTransform)scroll.gameObject.Child(name + "Content").transform;
            return scroll;
        }

        /// <summary>A text kept up to date with the player's name, fame, gems, cash or smileys.</summary>
        static Text Counter(GameObject parent, string name, string field)
        {
            var text = parent.Child<Text>(name);
            // TextFieldType is non-public, so it can only be reached by reflection. Enum.Parse
            // matches names case-sensitively and throws for a name that is not a member.
            var kind = typeof(UpdateTextElement).GetNestedType("TextFieldType", BindingFlags.NonPublic);
            text.gameObject.AddComponent<UpdateTextElement>().Set("_textFieldType", Enum.Parse(kind, field));
            return text;
        }

        /// <summary>A red shake of the text and of its icon.</summary>
        static RedShakeScript Shaking(Text text)
        {
            var shake = text.gameObject.AddComponent<RedShakeScript>();
            shake.TextToUse = text;
            // The icon is the text's child named after it plus "Icon", for example
            // "SmileysTextIcon".
            shake.ImageToUseTransform = (RectTransform)Picture(text.gameObject, text.name + "Icon").transform;
            return shake;
        }

        /// <summary>A placeholder sprite named for the state it shows.</summary>
        internal static Sprite Art(string name)
        {
            // Each call makes a new 4 by 4 texture and sprite pivoted at the centre, so two calls
            // with the same name give two distinct sprites.
            var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // Listeners with a constant argument, as the inspector wires them: delegates bound to the object itself
        // (extension methods), so that Instantiate rebinds them to the clone.
        static void ShowPage0(this ScrollSnap snap) => snap.ChangePage(0);

        /// <summary>
        /// The gems tab's listener, for page index 1.
        /// </summary>
        static void ShowPage1(this ScrollSnap snap) => snap.ChangePage(1);

        /// <summary>
        /// The bundles tab's listener, for page index 2.
        /// </summary>
        static void ShowPage2(this ScrollSnap snap) => snap.ChangePage(2);

        /// <summary>
        /// onValueChanged passes a Vector2 that OnPageScrollValueChanged does not take, so this
        /// wrapper drops it.
        /// </summary>
        static void PageScrolled(this StoreMenu menu, Vector2 position) => menu.OnPageScrollValueChanged();

        #endregion
    }
}
