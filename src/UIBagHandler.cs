/*
 * Fills one record bag panel in the UI with a fixed number of slots. PopulateBag destroys the
 * previous slot objects, creates _bagSize new ones from the prefab with their upgrade data, and
 * writes how many slots hold a record. The show and hide methods pass clickable-indicator changes
 * on to every slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIBagHandler : MonoBehaviour
{

    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private Text _fillmentText;

    private int _bagIndex;

    /// <summary>
    /// Index set by the last PopulateBag call, defaulting to 0 before any call.
    /// </summary>
    public int BagIndex { get { return _bagIndex; } }

    [SerializeField] private int _bagSize = 4;

    /// <summary>
    /// The two lists are kept in step: the slot objects to destroy, and their item scripts for
    /// indicator changes.
    /// </summary>
    private List<GameObject> _itemsList = new List<GameObject>();
    private List<CollectionItemScript> _recordList = new List<CollectionItemScript>();

    public void PopulateBag(RecordScriptableObject[] recordList, int bagIndex)
    {
        var parent = this.transform;

        if (_itemsList.Count > 0)
        {
            foreach (var item in _itemsList)
            {
                Object.Destroy(item);
            }
            _itemsList.Clear();
            _recordList.Clear();
        }

        int counter = 0;

        // Every slot is created even when it is empty. recordList must hold at least _bagSize
        // entries, or the indexing throws.
        for (int i = 0; i < _bagSize; i++)
		{
			var clone = Object.Instantiate(_itemPrefab, parent).GetComponent<CollectionItemScript>();
            // A null entry gives a null Record, because GetUpgradeableRecord returns null for
            // null.
            clone.Record = Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(recordList[i]);
            clone.InBag = true;
            _recordList.Add(clone);
			_itemsList.Add(clone.gameObject);
            if(recordList[i] != null)
                counter++;
        }
        // For example, three records in a bag of 4 shows "Max:" followed by "3/4" on the next
        // line.
        _fillmentText.text = "Max:\n" + counter + "/" + _bagSize;
        _bagIndex = bagIndex;
    }

    public void ShowClickableIndicators()
    {
        foreach (CollectionItemScript item in _recordList)
        {
            item.ShowClickableIndication();
        }
    }

    public void HideClickableIndicators()
    {
        foreach (CollectionItemScript item in _recordList)
        {
            item.HideClickableIndication();
        }
    }
}
