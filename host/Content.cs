// What the game's Unity assets would hold (ScriptableObjects and inspector tables): records with their
// Koreographies, gigs, store items, IAP products, upgrade setups, the record value table and the settings
// the services and the city take. Data only; art is a blank placeholder.
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;
using Colors = Constants.RecordAndDancerColors;
using Rarity = Constants.RecordRarity;
using RecordType = Constants.RecordTypes;

namespace Host
{
    public sealed class Content
    {
        public const int SampleRate = 44100;
        public const int SamplesPerBeat = SampleRate / 2; // 120 BPM
        public const int BeatsPerPart = 16;

        /// <summary>The placeholder for every sprite (records, gigs, store items, icons).</summary>
        public Sprite BlankSprite;
        /// <summary>The placeholder material (vinyls; labels get one each, tinted by colour).</summary>
        public Material BlankMaterial;

        /// <summary>Every record, IDs 1..n: Song holds the intro, main part and outro Koreographies.</summary>
        public List<RecordScriptableObject> Records = new List<RecordScriptableObject>();
        /// <summary>The new player's records (four, one bag): IDs 1-4, one per colour.</summary>
        public RecordScriptableObject[] StartingRecords;

        /// <summary>The tutorial gig (LevelId 0, so never saved); not among Gigs.</summary>
        public GigSetupSciptableObject TutorialGig;
        /// <summary>The clubs' gigs, by club then StarsToUnlock; ClubId is the gig scene's build index.</summary>
        public List<GigSetupSciptableObject> Gigs = new List<GigSetupSciptableObject>();
        /// <summary>The gig a gig scene plays when none was selected (GigInitials' test gig).</summary>
        public GigSetupSciptableObject TestGig;
        /// <summary>Fame needed per club; index = club id - 1.</summary>
        public List<int> FameToUnlockClubs = new List<int> { 0, 60 };

        /// <summary>The record store's items, one per record, paid in cash.</summary>
        public List<StoreItemRecordScriptableObject> RecordStoreItems = new List<StoreItemRecordScriptableObject>();
        public List<StoreItemGemsToCashScriptableObject> GemsToCashItems = new List<StoreItemGemsToCashScriptableObject>();
        public List<StoreItemIAPScriptableObject> IapProducts = new List<StoreItemIAPScriptableObject>();
        public List<StoreItemBundleScriptableObject> IapBundles = new List<StoreItemBundleScriptableObject>();
        /// <summary>Share of the store's records drawn as daily deals, free records per day, restock price in gems.</summary>
        public float StoreDealsShare = 0.5f;
        public int StoreFreebies = 1;
        public int RestockGems = 20;

        /// <summary>Reach and impact gained per level, indexed by (int)RecordTypes.</summary>
        public UpgradeValuesScriptableObject[] UpgradeSetups;
        /// <summary>Copies spent to go up from level i.</summary>
        public int[] RequiredCopiesToUp = { 2, 4, 8, 16, 32 };
        /// <summary>The RecordValues table: per rarity, the stats (impact, reach, price) of each record type.</summary>
        public Dictionary<Rarity, List<RecordValues.RecordStats>> RecordStats = new Dictionary<Rarity, List<RecordValues.RecordStats>>();

        public PromoPackageMenu.PromoPackageValues PromoPackage = new PromoPackageMenu.PromoPackageValues
        {
            CashGigRewardMultiplier = 3,
            Gems = 15,
            RecordsToDraw = 2
        };
        public int PromoPackageHours = 16;

        /// <summary>Ads: car cash per owned star (from 10 stars), gems per drone ad, chance of a car offer on the map.</summary>
        public float CarAdCashPerStar = 25;
        public int GemsFromAd = 10;
        public int AdOfferChancePercentage = 40;
        public int DroneWaitSecondsMin = 20;
        public int DroneWaitSecondsMax = 40;
        public int DroneFlightSeconds = 15;

        public static Content Create()
        {
            var content = new Content();
            content.BlankSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            content.BlankSprite.name = "Blank";
            content.BlankMaterial = new Material(Shader.Find("Diffuse")) { name = "Blank" };
            content.AddValues();
            content.AddRecords();
            content.AddGigs();
            content.AddStoreItems();
            return content;
        }

        void AddValues()
        {
            // Club records hold fewer dancers longer, radio records reach many briefly (Constants' descriptions).
            int[] prices = { 200, 500, 1200, 3000 };
            for (var rarity = Rarity.Common; rarity <= Rarity.Legendary; rarity++)
            {
                var step = (int)rarity;
                RecordStats[rarity] = new List<RecordValues.RecordStats>
                {
                    new RecordValues.RecordStats { RecordType = RecordType.Club, Impact = 60 + 10 * step, Reach = 6 + 2 * step, Price = prices[step] },
                    new RecordValues.RecordStats { RecordType = RecordType.Radio, Impact = 30 + 10 * step, Reach = 12 + 2 * step, Price = prices[step] },
                    new RecordValues.RecordStats { RecordType = RecordType.Crossover, Impact = 45 + 10 * step, Reach = 9 + 2 * step, Price = prices[step] }
                };
            }
            UpgradeSetups = new[] { Upgrade("Club", 1, 6), Upgrade("Radio", 2, 3), Upgrade("Crossover", 1.5f, 4.5f) };
        }

        static UpgradeValuesScriptableObject Upgrade(string name, float reach, float impact)
        {
            var setup = ScriptableObject.CreateInstance<UpgradeValuesScriptableObject>();
            setup.name = "Upgrade" + name;
            setup.ReachMultiplier = reach;
            setup.ImpactMultiplier = impact;
            return setup;
        }

        void AddRecords()
        {
            Record("Deep Harbour", "Low Tide", Colors.Blue, Rarity.Common, RecordType.Club);
            Record("The Lemonades", "Summer Again", Colors.Yellow, Rarity.Common, RecordType.Radio);
            Record("Rosa Vox", "Velvet Phone", Colors.Pink, Rarity.Common, RecordType.Crossover);
            Record("Aqua Circuit", "Glass Floor", Colors.Cyan, Rarity.Common, RecordType.Club);
            Record("Midnight Taxi", "Call Me Back", Colors.Blue, Rarity.Rare, RecordType.Radio);
            Record("Goldleaf", "Honey Loop", Colors.Yellow, Rarity.Rare, RecordType.Crossover);
            Record("Bubblegum Machine", "Pop the Bass", Colors.Pink, Rarity.Rare, RecordType.Club);
            Record("Ice Lagoon", "Cold Shoulder", Colors.Cyan, Rarity.Rare, RecordType.Radio);
            Record("Cobalt Kids", "Ocean Wire", Colors.Blue, Rarity.Epic, RecordType.Crossover);
            Record("Solar Drum Unit", "Heatwave 9", Colors.Yellow, Rarity.Epic, RecordType.Club);
            Record("Lady Neon", "Heartbeat Hotline", Colors.Pink, Rarity.Legendary, RecordType.Radio);
            Record("Turquoise Tigers", "Endless Lagoon", Colors.Cyan, Rarity.Legendary, RecordType.Crossover);
            StartingRecords = Records.GetRange(0, 4).ToArray();
        }

        void Record(string artist, string song, Colors color, Rarity rarity, RecordType type)
        {
            var record = ScriptableObject.CreateInstance<RecordScriptableObject>();
            record.RecordID = Records.Count + 1;
            record.name = "Record" + record.RecordID;
            record.Artist = artist;
            record.SongName = song;
            record.RecordAndDancerColor = color;
            record.RecordRarity = rarity;
            record.RecordType = type;
            record.RecordLabelMaterial = new Material(BlankMaterial) { name = record.name + "Label", color = SupportClass.ResolveColor(color) };
            record.VinylMaterial = BlankMaterial;
            record.RecordSprite = BlankSprite;
            // Above the clubbers' resistance (30-69), so a record pulls every clubber of its colour it reaches.
            record.TemptationHit = (type == RecordType.Club ? 70 : type == RecordType.Crossover ? 75 : 80) + 5 * (int)rarity;
            record.Song = new List<Koreography> { Part(record.name + "Intro"), Part(record.name + "Main"), Part(record.name + "Outro") };
            Records.Add(record);
        }

        /// <summary>One part of a record: a silent 16-beat clip at 120 BPM with a "TempoTrack" event on every beat.</summary>
        static Koreography Part(string name)
        {
            var clip = AudioClip.Create(name, SamplesPerBeat * BeatsPerPart, 2, SampleRate, false);
            var track = ScriptableObject.CreateInstance<KoreographyTrack>();
            track.name = name + "Tempo";
            track.EventID = Constants.KoreographyEventToListen;
            for (var beat = 0; beat < BeatsPerPart; beat++)
            {
                track.AddEvent(new KoreographyEvent { StartSample = beat * SamplesPerBeat, EndSample = beat * SamplesPerBeat });
            }
            var koreography = ScriptableObject.CreateInstance<Koreography>();
            koreography.name = name;
            koreography.SourceClip = clip;
            koreography.SamplesPerBeat = SamplesPerBeat;
            koreography.AddTrack(track);
            return koreography;
        }

        void AddGigs()
        {
            var all = new[] { Colors.Blue, Colors.Yellow, Colors.Pink, Colors.Cyan };
            TutorialGig = Gig("Tutorial Night", 1, 0, 0, 120, 0, 0, new[] { 0, 100, 250, 400 }, new[] { 0, 5, 10, 15 }, new[] { 0, 50, 100, 150 }, 0, all, 2);
            // The first club costs no fame (it needs none): a quit or a 0-smiley gig there must not lock the player out.
            Gigs.Add(Gig("Open Mic Monday", 1, 1, 1, 120, 0, 0, new[] { 0, 300, 700, 1200 }, new[] { 0, 5, 10, 20 }, new[] { -20, 100, 150, 200 }, 2, new[] { Colors.Blue, Colors.Yellow }, 3));
            Gigs.Add(Gig("Thirsty Thursday", 1, 2, 2, 150, 0, 2, new[] { 0, 400, 900, 1600 }, new[] { 0, 6, 12, 24 }, new[] { -30, 120, 180, 260 }, 2, new[] { Colors.Blue, Colors.Pink }, 4));
            Gigs.Add(Gig("Friday Fever", 1, 3, 3, 180, 3, 0, new[] { 0, 600, 1300, 2200 }, new[] { 0, 8, 16, 30 }, new[] { -40, 150, 230, 330 }, 3, all, 3));
            Gigs.Add(Gig("Warehouse Warm-up", 2, 1, 4, 180, 0, 0, new[] { 0, 1500, 3000, 5000 }, new[] { -5, 10, 20, 40 }, new[] { -50, 250, 380, 500 }, 3, new[] { Colors.Yellow, Colors.Cyan }, 5));
            Gigs.Add(Gig("Neon Nights", 2, 2, 5, 210, 3, 4, new[] { 0, 2000, 4000, 6500 }, new[] { -6, 12, 25, 50 }, new[] { -60, 300, 450, 600 }, 4, all, 4));
            Gigs.Add(Gig("Sunrise Session", 2, 3, 6, 240, 6, 8, new[] { 0, 2800, 5500, 9000 }, new[] { -8, 15, 30, 60 }, new[] { -80, 380, 560, 750 }, 4, all, 5));
            TestGig = Gigs[0];
        }

        GigSetupSciptableObject Gig(string name, int clubId, int gigId, int levelId, int seconds, int starsToUnlock, int hoursToUnlock,
            int[] starRequirements, int[] fame, int[] cash, int randomDancers, Colors[] colors, int dancersPerColor)
        {
            var gig = ScriptableObject.CreateInstance<GigSetupSciptableObject>();
            gig.name = "Gig" + levelId;
            gig.GigName = name;
            gig.ClubId = clubId;
            gig.GigId = gigId;
            gig.LevelId = levelId;
            gig.GigTime = seconds;
            gig.SelectionSprite = BlankSprite;
            gig.StarsToUnlock = starsToUnlock;
            gig.HoursToUnlock = hoursToUnlock;
            gig.StarRequirements = starRequirements;
            gig.FameFromStars = fame;
            gig.CashFromStars = cash;
            gig.RandomDancers = randomDancers;
            gig.FontSize = gigId % 2 == 1 ? 24 : 0;
            gig.FontColor = new Color32(255, 255, 255, 255);
            foreach (var color in colors)
            {
                gig.DancersWithColors.Add(new Constants.DancerInit { Colors = color, Amount = dancersPerColor });
            }
            return gig;
        }

        void AddStoreItems()
        {
            foreach (var record in Records)
            {
                var item = ScriptableObject.CreateInstance<StoreItemRecordScriptableObject>();
                item.name = "Store" + record.name;
                item.RecordData = record;
                item.CurrencyType = Constants.CurrencyTypes.Cash;
                item.Price = RecordStats[record.RecordRarity].Find(s => s.RecordType == record.RecordType).Price;
                RecordStoreItems.Add(item);
            }
            foreach (var (gigs, gems) in new[] { (1, 5), (5, 20), (10, 35) })
            {
                var item = ScriptableObject.CreateInstance<StoreItemGemsToCashScriptableObject>();
                item.name = "GemsToCash" + gigs;
                item.ItemName = "x Gig Cash";
                item.Sprite = BlankSprite;
                item.GigsWorthOfCash = gigs;
                item.CurrencyType = Constants.CurrencyTypes.Gems;
                item.Price = gems;
                GemsToCashItems.Add(item);
            }
            IapProducts.Add(Iap<StoreItemIAPScriptableObject>("Pile of Gems", "gems_small", 100));
            IapProducts.Add(Iap<StoreItemIAPScriptableObject>("Bag of Gems", "gems_medium", 550));
            IapProducts.Add(Iap<StoreItemIAPScriptableObject>("Chest of Gems", "gems_large", 1200));
            IapBundles.Add(Bundle("Starter Bundle", "bundle_starter", 200, "-60%", (5, 2), (6, 2), (7, 2)));
            IapBundles.Add(Bundle("Legend Bundle", "bundle_legend", 500, "-40%", (9, 3), (11, 1), (12, 1)));
        }

        T Iap<T>(string itemName, string productId, int gems) where T : StoreItemIAPScriptableObject
        {
            var item = ScriptableObject.CreateInstance<T>();
            item.name = productId;
            item.ItemName = itemName;
            item.Sprite = BlankSprite;
            item.ProductID = productId;
            item.AmountOfGems = gems;
            item.CurrencyType = Constants.CurrencyTypes.IAP;
            return item;
        }

        StoreItemBundleScriptableObject Bundle(string itemName, string productId, int gems, string discount, params (int id, int amount)[] records)
        {
            var bundle = Iap<StoreItemBundleScriptableObject>(itemName, productId, gems);
            bundle.Discount = discount;
            bundle.PriceTextColor = Color.white;
            bundle.DiscountTextColor = Color.yellow;
            foreach (var (id, amount) in records)
            {
                bundle.RecordsAndAmounts.Add(new StoreItemRecordAndAmount { Record = Records[id - 1], Amount = amount });
            }
            return bundle;
        }
    }
}
