/*
 * Tests the home menu's collection and record bags, the record info and upgrade panel, and the
 * store. Each test seeds a save through ES3, boots with the tutorial done, drives the UI with
 * scripted steps, and then checks both the screen text and the game's data. The helpers read state
 * back out. Collection lists the records that are not in a bag, in page order. Tiles lists the
 * spawned store tiles, and Tile turns one of them into the one-based "StoreItem#n" name that the
 * step strings use. The store tests compare each tile's stock with the saved "DailyRecordDeals"
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Home (collection, sorting, bags), record info and upgrade, and the store.</summary>
    public class StoreHomeTests : GameTest
    {
        /// <summary>
        /// Writes the PlayerData that the game loads at boot, so the run starts with exactly this
        /// cash, these gems and these owned record IDs, kept in the order given.
        /// </summary>
        static void SaveProgress(int cash, int gems, params int[] owned) =>
            ES3.Save("PlayerData", new PlayerData { Cash = cash, Gems = gems, RecordIDs = owned.ToList() });

        /// <summary>
        /// List.Find returns null when the record has no upgrade entry yet, which is why the
        /// freebie test reads OwnedCopies through ?. and falls back to 0.
        /// </summary>
        static UpgradeData Copies(int id) => The<GameDataHandler>().UpgradeDatas.Find(u => u.RecordID == id);

        /// <summary>The records on the collection pages, in order.</summary>
        static List<RecordScriptableObject> Collection() =>
            The<HomeMenu>().GetComponentsInChildren<CollectionItemScript>().Where(i => !i.InBag).Select(i => i.Record.Record).ToList();

        /// <summary>
        /// Keeps only the components that Unity named "StoreItem(Clone)" when it instantiated them,
        /// so other StoreItem objects are left out. The result follows the hierarchy order that
        /// GetComponentsInChildren returns, and Tile's index depends on that order.
        /// </summary>
        static StoreItem[] Tiles() => The<Store>().GetComponentsInChildren<StoreItem>().Where(t => t.name == "StoreItem(Clone)").ToArray();

        /// <summary>The typed name of the first store tile that matches.</summary>
        static string Tile(Func<StoreItem, bool> match) => "StoreItem#" + (Array.FindIndex(Tiles(), t => match(t)) + 1);

        /// <summary>
        /// The cast throws for tiles whose data is not record data, so callers pass only record or
        /// freebie tiles.
        /// </summary>
        static int RecordOf(StoreItem tile) => ((StoreItemRecordScriptableObject)tile.StoreItemData).RecordData.RecordID;

        /// <summary>
        /// Flattens every Text under the tile into "name: text" pairs joined by ", ", for example
        /// "ItemPrice: 500, Stock: x2", so that one Contains can check a price and its stock side
        /// by side.
        /// </summary>
        static string Texts(StoreItem tile) => string.Join(", ", tile.GetComponentsInChildren<Text>().Select(t => $"{t.name}: {t.text}"));

        [Fact]
        public void HomePutsCollectionRecordsIntoBagsThatStayAfterARestart()
        {
            SaveProgress(1000, 0, 1, 2, 3, 4, 5, 6);
            BootWithTutorialDone();
            // The player owns six records but only two are collected, because the other four fill
            // bag one; the swap below keeps it at 4/4.
            Do("tap HomeButton", "tap BagsButton");
            Assert.Contains("CollectedText: Collected 2/12", Screen);
            Do("tap CollectionRecord");
            Assert.Contains("ActiveArtist: Midnight Taxi", Screen);
            Assert.Contains("ActiveRarity: RARE", Screen);
            Assert.Contains("ActiveLevel: LvL 0", Screen);
            // While a record is selected at least eight indicators show; the check after the
            // placement confirms that every one of them is gone.
            Assert.NotNull(Player.Find("Indicator#8"));
            Do("tap BagSpot#5");
            Assert.Contains("Bag2FillText: Max:\\n1/4", Screen);
            Assert.Contains("CollectedText: Collected 1/12", Screen);
            Assert.Null(Player.Find("Indicator"));
            // Placing onto bag one's occupied first spot swaps the two records. Bag one stays at
            // 4/4 and the collection still holds a single record, now Deep Harbour.
            Do("tap CollectionRecord", "tap BagSpot");
            Assert.Contains("Bag1FillText: Max:\\n4/4", Screen);
            Assert.Equal("Deep Harbour", Collection().Single().Artist);
            // Removing from spot two sends that record back to the collection: bag one drops to
            // 3/4 and the collection grows to two.
            Do("tap BagSpot#2", "tap RemoveButton");
            Assert.Contains("Bag1FillText: Max:\\n3/4", Screen);
            Assert.Equal(2, Collection().Count);

            // The bag contents must survive the restart, so both fill counts are checked again
            // afterwards.
            Restart();
            Do("tap HomeButton");
            Assert.Contains("Bag1FillText: Max:\\n3/4", Screen);
            Assert.Contains("Bag2FillText: Max:\\n1/4", Screen);
            Do("key Escape", "tap Club1", "tap GigButton", "wait 2", "tap RecordBag1");
            // Bag one lists its three remaining records as Vinyl1 to Vinyl3 on separate lines, in
            // slot order. Bag two's single record is then numbered Vinyl4.
            Assert.Matches("Vinyl1 Goldleaf.*\n.*Vinyl2 Rosa Vox.*\n.*Vinyl3 Aqua Circuit", Screen);
            Do("tap RecordBag2");
            Assert.Contains("Vinyl4 Midnight Taxi", Screen);
        }

        [Fact]
        public void SortingCyclesAndPagesHoldEightRecords()
        {
            // With all twelve records owned, four start in a bag and eight are collected; removing
            // one from a bag gives 9/12.
            SaveProgress(1000, 0, Enumerable.Range(1, 12).ToArray());
            BootWithTutorialDone();
            Do("tap HomeButton", "tap BagSpot", "tap RemoveButton");
            Assert.Contains("CollectedText: Collected 9/12", Screen);
            // Nine collected records fill one page of eight and leave one on a second page.
            Assert.Equal(new[] { 8, 1 }, The<HomeMenu>().GetComponentsInChildren<CollectionPageScript>().Select(p => p.transform.childCount));
            // The default order is rarity first, then color. OrderBy is stable, so the comparison
            // only passes if the pages are already in that order.
            Assert.Equal(Collection().OrderBy(r => r.RecordRarity).ThenBy(r => r.RecordAndDancerColor), Collection());
            // Tapping sort while a record is selected also clears the selection.
            Do("tap CollectionRecord", "tap SortingButton");
            Assert.DoesNotContain("ActiveArtist", Screen);
            Assert.Contains("SortingText: By Color", Screen);
            Assert.Equal(Collection().OrderBy(r => r.RecordAndDancerColor), Collection());
            // This makes sure the color order really differs from the rarity order for these
            // twelve records, so the color check cannot pass by accident.
            Assert.NotEqual(Collection().OrderBy(r => r.RecordRarity), Collection());
            Do("tap SortingButton");
            Assert.Contains("SortingText: By Artist", Screen);
            Assert.Equal(Collection().OrderBy(r => r.Artist), Collection());
            // The third tap wraps around, so the cycle is rarity, then color, then artist, then
            // rarity again.
            Do("tap SortingButton");
            Assert.Contains("SortingText: By Rarity", Screen);
        }

        [Fact]
        public void InfoShowsTheRecordAndUpgradeSpendsCopies()
        {
            SaveProgress(1000, 0, 1, 2, 3, 4, 5);
            // Record 5 starts at level 0 with three copies, the same fields that the final check
            // reads back as (Level, OwnedCopies).
            SaveCopies((5, 0, 3));
            BootWithTutorialDone();
            Do("tap HomeButton", "tap CollectionRecord", "tap InfoButton");
            foreach (var shown in new[] { "InfoArtistSong: Midnight Taxi\\nCall Me Back", "InfoLevel: LvL\\n0", "InfoCopies: 3/2",
                         "InfoRarity: RARE RADIO RECORD", "InfoDescription: Lots of people like the radio hits", "InfoReach: 14",
                         "InfoReachUp: +2", "InfoImpact: 40", "InfoImpactUp: +3", "InfoColor: Blue" })
            {
                Assert.Contains(shown, Screen);
            }
            // The upgrade spends two copies: three minus two leaves one, against the four needed
            // for level 2. Reach goes from 14 to 16 and impact from 40 to 43, matching the +2 and
            // +3 preview.
            Do("tap UpgradeButton");
            foreach (var shown in new[] { "InfoLevel: LvL\\n1", "InfoCopies: 1/4", "InfoReach: 16", "InfoImpact: 43", "ActiveLevel: LvL 1", "Level: LvL 1" })
            {
                Assert.Contains(shown, Screen);
            }
            // One copy against the four needed is too few, so the upgrade button no longer shows.
            Assert.DoesNotContain("UpgradeButton", Screen);
            Assert.Equal((1, 1), (Copies(5).Level, Copies(5).OwnedCopies));
        }

        [Fact]
        public void UpgradeIsRefusedWithTooFewCopiesAndEndsAtTheTopLevel()
        {
            SaveProgress(1000, 0, 1, 2, 3, 4, 5, 6);
            // Record 5 has one of the two copies it needs, and record 6 sits at level 4 with 33
            // copies.
            SaveCopies((5, 0, 1), (6, 4, 33));
            BootWithTutorialDone();
            Do("tap HomeButton", "tap CollectionRecord", "tap InfoButton", "tap UpgradeButton");
            // The refused upgrade leaves the count at 1/2, shows no stat preview and keeps the
            // level at 0.
            Assert.Contains("InfoCopies: 1/2", Screen);
            Assert.DoesNotContain("InfoReachUp", Screen);
            Assert.Equal(0, Copies(5).Level);

            Do("tap InfoCloseButton", "tap CollectionRecord#2", "tap InfoButton", "tap UpgradeButton");
            // Upgrading record 6 to level 5 spends 32 copies and leaves one. At that top level the
            // info panel drops the copies line and the button.
            Assert.Contains("InfoLevel: LvL\\n5", Screen);
            Assert.DoesNotContain("InfoCopies", Screen);
            Assert.Null(Player.Find("UpgradeButton"));
            Assert.Contains("Copies: 1/32", Screen);
            // Calling UpgradeRecord directly on the second collected record, record 6, returns
            // false once the top level is reached.
            Assert.False(The<UpgradeHandler>().UpgradeRecord(The<UpgradeHandler>().GetUpgradeableRecord(Collection()[1])));
            Do("tap InfoCloseButton", "tap HomeBackButton", "tap StoreButton");
            Assert.Contains("UpgradeCopies: 1/32", Screen);
        }

        [Fact]
        public void StoreSellsTodaysDealsForCash()
        {
            BootWithTutorialDone();
            Do("tap StoreButton", "wait 1");
            Assert.Matches("StoreHeaderText: New stock in: \\d+h \\d+min", Screen);
            // Each day's deals are six record IDs. An ID that appears twice gives its tile a stock
            // of two, and an ID that is missing leaves the tile at zero.
            var deals = ES3.Load<DailyRecordDealsData>("DailyRecordDeals").DailyRecordDeals;
            Assert.Equal(6, deals.Count);
            var records = Tiles().Where(t => t.StoreItemData.StoreItemType == Constants.StoreItemTypes.Record).ToList();
            Assert.Equal(12, records.Count);
            Assert.All(records, t => Assert.Equal(deals.Count(id => id == RecordOf(t)), t.Stock));
            // The last of the twelve record tiles has no stock in today's deals, so it shows the
            // out-of-stock label.
            Assert.Contains("OutOfStock: OUT OF STOCK", Texts(records.Last()));
            // Picks an affordable, in-stock record with an ID above 4, so that the bought record
            // is not one the player already owns (1 to 4) and the ownership checks mean something.
            var deal = records.First(t => t.Stock > 0 && t.StoreItemData.Price <= 1000 && RecordOf(t) > 4);
            var (id, stock, price) = (RecordOf(deal), deal.Stock, deal.StoreItemData.Price);
            Assert.Contains($"ItemPrice: {price}, Stock: x{stock}", Texts(deal));
            Assert.DoesNotContain("OUT OF STOCK", Texts(deal));

            Do($"tap {Tile(t => t == deal)}", "tap BuyYesButton");
            Assert.Contains($"StoreCashText: {1000 - price}", Screen);
            Assert.Equal(stock - 1, deal.Stock);
            Assert.Contains(id, The<GameDataHandler>().PlayerData.RecordIDs);
            Assert.Equal(1, Copies(id).OwnedCopies);
            // Buying removes exactly one occurrence of the ID from the saved deals, so a record
            // listed twice stays in stock once.
            Assert.Equal(deals.Count(d => d == id) - 1, ES3.Load<DailyRecordDealsData>("DailyRecordDeals").DailyRecordDeals.Count(d => d == id));
            Assert.DoesNotContain("BuyYesButton", Screen);
        }

        [Fact]
        public void TooLittleCashOrGemsIsRefusedWithAShake()
        {
            // With 100 cash and 10 gems, every record deal and the restock are too expensive; the
            // next test shows that a restock costs 20 gems.
            SaveProgress(100, 10, 1, 2, 3, 4);
            BootWithTutorialDone();
            Do("tap StoreButton", "wait 1");
            var cash = Player.Find("StoreCashText").GetComponent<Text>();
            var gems = Player.Find("StoreGemsText").GetComponent<Text>();
            var (cashColor, gemsColor) = (cash.color, gems.color);
            var deals = ES3.Load<DailyRecordDealsData>("DailyRecordDeals").DailyRecordDeals;
            Do($"tap {Tile(t => t.Stock > 0)}", "tap BuyYesButton", "wait 0.1");
            Assert.Contains("StoreCashText: 100", Screen);
            Assert.Contains("BuyYesButton", Screen);
            // The refusal is visible only as a change in the cash text color; the gem text, which
            // was not involved, keeps its color.
            Assert.NotEqual(cashColor, cash.color);
            Assert.Equal(gemsColor, gems.color);
            Do("tap BuyNoButton", "tap RestockButton", "wait 0.1");
            Assert.Contains("StoreGemsText: 10", Screen);
            Assert.NotEqual(gemsColor, gems.color);
            // The refused restock leaves the saved deals untouched.
            Assert.Equal(deals, ES3.Load<DailyRecordDealsData>("DailyRecordDeals").DailyRecordDeals);
            Do("wait 3");
            // Three seconds later both texts are back to their starting colors.
            Assert.Equal((cashColor, gemsColor), (cash.color, gems.color));
        }

        [Fact]
        public void GemsBuyCashAndRestockDrawsNewDeals()
        {
            SaveProgress(1000, 100, 1, 2, 3, 4);
            BootWithTutorialDone();
            Do("tap StoreButton", "wait 1", "tap GemsTab");
            var reward = The<GameDataHandler>().GetHighestUnlockedGigReward();
            // The gems-to-cash tile pays five times the highest unlocked gig reward. It cost 20
            // gems here: 100 went down to 80.
            var fiveGigs = Tile(t => t.StoreItemData is StoreItemGemsToCashScriptableObject { GigsWorthOfCash: 5 });
            Assert.Contains($"ItemInfo: {5 * reward}", Texts(Player.Find(fiveGigs).GetComponent<StoreItem>()));
            Do($"tap {fiveGigs}", "tap BuyYesButton");
            Assert.Contains($"StoreCashText: {1000 + 5 * reward}", Screen);
            Assert.Contains("StoreGemsText: 80", Screen);

            var old = ES3.Load<DailyRecordDealsData>("DailyRecordDeals");
            // The restock takes another 20 gems, from 80 down to 60. It saves a newer SavedDate
            // and redraws both the deal stocks and the freebie tiles, which must match
            // FreebieRecords in order.
            Do("tap RecordsTab", "tap RestockButton");
            Assert.Contains("StoreGemsText: 60", Screen);
            var deals = ES3.Load<DailyRecordDealsData>("DailyRecordDeals");
            Assert.True(deals.SavedDate > old.SavedDate);
            Assert.All(Tiles().Where(t => t.StoreItemData.StoreItemType == Constants.StoreItemTypes.Record),
                t => Assert.Equal(deals.DailyRecordDeals.Count(id => id == RecordOf(t)), t.Stock));
            Assert.Equal(deals.FreebieRecords, Tiles().Where(t => t.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie).Select(RecordOf));
        }

        [Fact]
        public void AFreebieRecordIsOwnedAfterTheVideoAd()
        {
            BootWithTutorialDone();
            Do("tap StoreButton", "wait 1");
            var freebie = Tiles().Single(t => t.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie);
            var id = RecordOf(freebie);
            // Zero when the record has no upgrade entry yet.
            var copies = Copies(id)?.OwnedCopies ?? 0;
            Assert.Contains("FreebieText: FREE", Texts(freebie));
            Do($"tap {Tile(t => t == freebie)}");
            Assert.Contains("BuyQuestion: Watch a video ad to get this record for free?", Screen);
            Do("tap BuyYesButton");
            Assert.Equal(copies + 1, Copies(id).OwnedCopies);
            Assert.Contains(id, The<GameDataHandler>().PlayerData.RecordIDs);
            // Once claimed, the freebie tile disappears and no freebie IDs remain, while the cash
            // stays at the 1000 the unseeded boot starts with.
            Assert.DoesNotContain(Tiles(), t => t.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie);
            Assert.Empty(The<GameDataHandler>().GetFreebieIDs());
            Assert.Contains("StoreCashText: 1000", Screen);
        }

        [Fact]
        public void InAppPurchasesAreListedAndGrantOnlyWhenPaid()
        {
            BootWithTutorialDone();
            Do("tap StoreButton", "wait 1", "tap GemsTab");
            Assert.Equal(new[] { "gems_small", "gems_medium", "gems_large" },
                Tiles().Select(t => t.StoreItemData).OfType<StoreItemIAPScriptableObject>().Select(i => i.ProductID));
            // At least two bundle tiles exist, since the second one can be found.
            Assert.Contains("BundleItem#2", Screen);
            var gemsTile = Tile(t => t.StoreItemData is StoreItemIAPScriptableObject { AmountOfGems: 100 });
            // While no payment hook is set, neither the gem pack nor the first bundle grants
            // anything: the gems stay at 0 and the records stay 1 to 4.
            Do($"tap {gemsTile}", "tap BuyYesButton", "tap BundlesTab", "tap BundleItem", "tap BuyYesButton");
            Assert.Contains("StoreGemsText: 0", Screen);
            Assert.Equal(new[] { 1, 2, 3, 4 }, The<GameDataHandler>().PlayerData.RecordIDs);

            // The payment hook is static, so the finally block clears it even when a step fails,
            // and later tests are not paid automatically.
            UnityPurchasing.TestPayment = _ => true;
            try
            {
                Do($"tap {gemsTile}", "tap BuyYesButton", "tap BundleItem", "tap BuyYesButton");
            }
            finally
            {
                UnityPurchasing.TestPayment = null;
            }
            // Both purchases complete together: the gems total 300, records 5, 6 and 7 are added,
            // and record 7 ends with two copies.
            Assert.Contains("StoreGemsText: 300", Screen);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, The<GameDataHandler>().PlayerData.RecordIDs);
            Assert.Equal(2, Copies(7).OwnedCopies);
        }
    }
}
