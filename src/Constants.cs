using UnityEngine;

public static class Constants
{
    #region Animator Constants

    /// <summary>
    /// The trigger to play the record between stop and start.
    /// </summary>
    public const string VinylplayeranimatorPlay = "PlayVinyl";

    /// <summary>
    /// The trigger to stop the playing record at the start position.
    /// </summary>
    public const string VinylplayeranimatorStop = "StopVinyl";

    public const string VinylplayeranimatorTapToTempoOn = "TapToTempoOn";

    public const string VinylplayeranimatorClick = "Click";

    public const string TriggerStringDancingBarBounce = "Bounce";

    #endregion

    #region Koreographer Constants

    /// <summary>
    /// The event to listen for in the track
    /// This name has to fit the artifactevent in koreographer editor
    /// </summary>
    public const string KoreographyEventToListen = "TempoTrack";

    #endregion

    #region Gig Constants

    /// <summary>
    /// The maximum percentage
    /// </summary>
    public const int MaxPercentage = 100;

    /// <summary>
    /// The amount of beats in a row that result in a return of the graph to the initial position
    /// </summary>
    public const int BeatsInRow = 4;

    public const float GigEndFadeSeconds = 4.0f;

    #endregion

    #region UI Constants
    public const string UiMiddleTextAnimatorShow = "Show";
    #endregion

    public enum LeftRight
    {
        Right,
        Left
    }

    public enum MainPlayer
    {
        Idle,
        Right,
        Left
    }

    public enum CrossFaderState
    {
        Middle,
        Right,
        Left
    }

    public enum SongState
    {
        Empty,
        Intro,
        Main,
        Outro
    }

    #region Won CS Item Removal

    public class UpgradeableRecord
    {
        public RecordScriptableObject Record; // Static record data, statically populated by settings
        public UpgradeData UpgradeData; // Variable upgrade data for each instance of record, dynamically populated by saved data
        public UpgradeValuesScriptableObject UpgradeMultipliers; // Per record multipliers to add to the base values defined in record values
    }

    public const string DescriptionClubRecord =
        "Those who know it - will love it!" +
        "\nGets less people on the dancefloor - but they stay longer.";

    public const string DescriptionRadioRecord =
        "Lots of people like the radio hits and will join the dancefloor, but only for a brief time.";
    #endregion

    public const string DancerTriggerDance = "Dance";
    public const string DancerTriggerIdle = "Idle";
    public const string DancerTriggerAngry = "Rage";
    public const string DancerTriggerWalk = "Walk";

    public static readonly Color32 BlueColor = new Color32(10, 0, 255, 255);
    public static readonly Color32 PinkColor = new Color32(255, 40, 90, 255);
    public static readonly Color32 CyanColor = new Color32(25, 255, 220, 255);
    public static readonly Color32 YellowColor = new Color32(255, 255, 60, 255);

    public static readonly Color32 FlashingColorRed = new Color(1, .22f, 0);

    public enum Clubs
    {
        TestClub,
        LocalPub,
        SmallClub
    }

    public enum Scenes
    {
        City,
        LocalPub,
        Club
    }

    public static class SceneIndexes
    {
        public const int MainMenu = 0;
        public const int GigMode1 = 1;
    }

    public enum CurrencyTypes
    {
        Cash,
        Gems,
        IAP,
        VideoAd
    }

    public enum RecordRarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }

    public enum RecordAndDancerColors
    {
        Blue,
        Yellow,
        Pink,
        Cyan
    }

    public enum StoreItemTypes
    {
        Record,
        CashFromGems,
        GemsFromIAP,
        Freebie,
        BundleIAP
    }

    [System.Serializable]
    public class DancerInit
    {
        public RecordAndDancerColors Colors;
        public int Amount;
    }

    public enum RecordTypes
    {
        Club,
        Radio,
        Crossover
    }

    public enum DancerState
    {
        Waiting,
        Dancing,
        WalkingToFloor,
        WalkingToWall,
        Angry,
        Bored,
        DoneDancing
    }

    public enum AdRewards
    {
        Cash,
        Gems,
        Record
    }

    public enum TutorialStages
    {
        NameAsking,
        Gig,
        Store,
        Home,
        Club,
        BackFromGig,
        BackFromStore,
        Insights,
        Ad,
        GigPrematureExit
    }
}
