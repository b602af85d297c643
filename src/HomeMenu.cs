/*
 * Home screen with a snapped horizontal scroll between a record bag page and the home page, a
 * parallax background, a paged record collection and the record bags. The collection is rebuilt
 * from owned records minus those already in bags, sorted by a mode that cycles Rarity, Color,
 * Artist. Clicking a collection record, or a filled bag slot while nothing is selected, makes it
 * the active record and shows clickable indicators on the bags. Clicking any bag slot while a
 * record is active inserts that record there, then the collection and bags are rebuilt and the
 * selection cleared. Each enable refreshes everything and clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HomeMenu : SimpleMenu<HomeMenu>
{
    /// <summary>
    /// Values double as page indices passed to the ScrollSnap, so their order must match the page
    /// order in the scroll.
    /// </summary>
    private enum Pages
    {
        RecordBag,
        Home
    }

    private enum Sorting
    {
        Rarity,
        Color,
        Artist,
    }

    [SerializeField] private ScrollRect _mainScrollRect;
    [SerializeField] private ScrollSnap _mainScrollSnap;
    [SerializeField] private RectTransform _backgroundTransform;
    /// <summary>
    /// How far right the background may shift, in canvas units; computed once in Start and used by
    /// MoveBackground.
    /// </summary>
    private float _bgRightSideMax;

    [SerializeField] private List<UIBagHandler> _recordBags;

    [SerializeField] private GameObject _collectionPagePrefab;
    [SerializeField] private ScrollRect _collectionScrollRect;
    [SerializeField] private Text _collectedAmountText;
    [SerializeField] private BagActiveRecordHandler _activeRecordHandler;
    [SerializeField] private Constants.UpgradeableRecord _activeRecord;
    [SerializeField] private Text _sortingButtonText;
    private Sorting _activeSorting = Sorting.Rarity;

    private List<GameObject> _collectionPages = new List<GameObject>();

    private void Start()
    {
        // Half the background's excess width over the screen, converting screen pixels to canvas
        // units through the scale; e.g. background width 3000, screen 1080 px, scale 0.5 gives
        // 1080/0.5 = 2160 and (3000 - 2160)/2 = 420.
        _bgRightSideMax =
            (_backgroundTransform.rect.width - Screen.width / GetComponent<RectTransform>().localScale.x) / 2;

        TutorialChecker.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Home);
    }

    private void OnEnable()
    {
        RefreshCollectionAndBags();
        HideActivatedRecord();
    }

    private void PopulateRecordBags()
    {
        // Bags are matched by position: the i-th UI bag takes the i-th bag from RecordBagSetup and
        // receives i as its bag number.
        for (var i = 0; i < _recordBags.Count; i++)
        {
            _recordBags[i].PopulateBag(RecordBagSetup.Instance.GetRecordBags()[i], i);
        }
    }

    private void PopulateCollection(List<RecordScriptableObject> collection)
    {
        // Each page takes what it can from the queue and returns the rest; the count text uses
        // only records outside bags, since SortCollection removed those first.
        var mutableCollection = new Queue<RecordScriptableObject>(collection);
        _collectedAmountText.text = "Collected " + mutableCollection.Count + "/" + RecordBank.Instance.GetRecords().Length;

        // Old pages are destroyed before rebuilding so refreshed collections do not stack on
        // earlier ones.
        if (_collectionPages.Count > 0)
        {
            foreach (var page in _collectionPages)
            {
                Destroy(page);
            }

            _collectionPages.Clear();
        }

        // New pages are created until the queue is empty, so an empty collection leaves no pages
        // at all.
        while (mutableCollection.Count > 0)
        {
            var page = Instantiate(_collectionPagePrefab, _collectionScrollRect.content.transform)
                .GetComponent<CollectionPageScript>();
            mutableCollection = page.PopulatePage(mutableCollection);
            _collectionPages.Add(page.gameObject);
        }
    }

    public void RefreshCollectionAndBags()
    {
        RefreshCollection();
        PopulateRecordBags();
    }

    public void RecordBagButtonClicked()
    {
        _mainScrollSnap.ChangePage((int) Pages.RecordBag);
    }

    public void MoveBackground(Vector2 scrollValue)
    {
        // Scroll x of 0 puts the background at the full right offset and 1 puts it at zero; with
        // the 420 example, x = 0.25 gives 315.
        _backgroundTransform.anchoredPosition =
            new Vector2((1 - scrollValue.x) * _bgRightSideMax, _backgroundTransform.anchoredPosition.y);
    }

    public override void OnBackPressed()
    {
        // Back from the bag page returns to home first; only back on the home page reaches the
        // base behaviour.
        if (_mainScrollSnap.CurrentPage() != (int) Pages.Home)
        {
            _mainScrollSnap.ChangePage((int) Pages.Home);
        }
        else
        {
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// Four cases: a collection click always selects; a bag click with a selection inserts it; a
    /// bag click without one selects the slot's record if any, otherwise just clears.
    /// </summary>
    public void RecordClicked(Constants.UpgradeableRecord clickedRecord, bool inBag, int bagNumber, int spot, Vector3 position)
    {
        if (!inBag) //Collection clicked
        {
            ActivateRecord(clickedRecord, position, inBag);
        }
        else if (_activeRecord != null) //Bag spot clicked, and has active record
        {
            // Inserts the selected record into the clicked slot, not the record that was already
            // there.
            RecordBagSetup.Instance.InsertRecord(_activeRecord.Record, bagNumber, spot);
            RefreshCollectionAndBags();
            HideActivatedRecord();
        }
        else if (clickedRecord != null) //Bag spot clicked, but not has active record, and has record there.
        {
            ActivateRecord(clickedRecord, position, inBag);
        }
        else //Bag spot clicked, but not has active record, and has no record there.
        {
            HideActivatedRecord();
        }
    }

    public void ActivatedRecordClicked()
    {
        HideActivatedRecord();
    }

    private void ActivateRecord(Constants.UpgradeableRecord record, Vector3 position, bool inBag)
    {
        _activeRecord = record;
        _activeRecordHandler.SetupActiveRecord(_activeRecord, inBag, position);
        // One above this menu's canvas order so the selected record draws over the home screen.
        _activeRecordHandler.UpdateCanvasSortOrder(GetComponent<Canvas>().sortingOrder+1);
        foreach (var bag in _recordBags)
        {
            bag.ShowClickableIndicators();
        }
    }

    private void HideActivatedRecord()
    {
        // Clearing the selection here is what makes the next bag click select rather than insert.
        _activeRecord = null;
        _activeRecordHandler.Hide();
        foreach (var bag in _recordBags)
        {
            bag.HideClickableIndicators();
        }
    }

    public void RemoveFromBag(RecordScriptableObject recordToRemove)
    {
        RecordBagSetup.Instance.RemoveSpecificRecord(recordToRemove);
        HideActivatedRecord();
        RefreshCollectionAndBags();
    }

    public void SortingButtonClicked()
    {
        ToggleSorting();
        HideActivatedRecord();
    }

    private void ToggleSorting()
    {
        // Cycles to the next mode; SortCollection stores it as the active one.
        switch (_activeSorting)
        {
            case Sorting.Rarity:
                SortCollection(Sorting.Color);
                break;
            case Sorting.Color:
                SortCollection(Sorting.Artist);
                break;
            case Sorting.Artist:
                SortCollection(Sorting.Rarity);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SortCollection(Sorting sorting)
    {
        _activeSorting = sorting;
        // Each record in a bag removes one matching entry, so owned duplicates beyond the bagged
        // count stay in the collection.
        var sorted = GameDataHandler.Instance.OwnedRecords();
        var recordsInBags = RecordBagSetup.Instance.GetRecordsInBags();
        foreach (var collectionRecord in recordsInBags)
        {
            sorted.Remove(collectionRecord);
        }

        switch (sorting)
        {
            case Sorting.Rarity:
                sorted = SortByRarity(sorted);
                break;
            case Sorting.Color:
                sorted = SortByColor(sorted);
                break;
            case Sorting.Artist:
                sorted = SortByArtist(sorted);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(sorting), sorting, null);
        }

        // Button label comes from the enum name, e.g. "By Color".
        _sortingButtonText.text = "By " + _activeSorting;
        PopulateCollection(sorted);
    }

    private List<RecordScriptableObject> SortByColor(List<RecordScriptableObject> collection)
    {
        return collection.OrderBy(x => x.RecordAndDancerColor).ToList();
    }

    private List<RecordScriptableObject> SortByRarity(List<RecordScriptableObject> collection)
    {
        // OrderBy is stable, so sorting by color and then by rarity leaves records of equal rarity
        // in color order.
        collection = collection.OrderBy(x => x.RecordAndDancerColor).ToList();
        collection = collection.OrderBy(x => x.RecordRarity).ToList();

        return collection;
    }

    private List<RecordScriptableObject> SortByArtist(List<RecordScriptableObject> collection)
    {
        return collection.OrderBy(x => x.Artist).ToList();
    }

    private void RefreshCollection()
    {
        // Reapplies the current mode, so refreshes keep the sorting the player chose.
        SortCollection(_activeSorting);
    }
    
    public void OpenInfo(Constants.UpgradeableRecord record)
    {
        InfoMenu.Show(record);
    }
}
