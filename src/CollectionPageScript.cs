/*
 * Fills one collection page with up to Size record items taken from a shared queue, and returns
 * the queue so the next page continues where this one stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionPageScript : MonoBehaviour
{
    [SerializeField] private GameObject _collectionItemPrefab;

    public int Size = 8;

    public Queue<RecordScriptableObject> PopulatePage(Queue<RecordScriptableObject> recordQueue)
    {
        var pageParent = transform;

        for (int i = 0; i < Size; i++)
        {
            // An emptied queue ends the page early, leaving it partly filled.
            if (recordQueue.Count <= 0) break;

            var recordItem = Instantiate(_collectionItemPrefab, pageParent).GetComponent<CollectionItemScript>();
            recordItem.Record = Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(recordQueue.Dequeue());
            recordItem.InBag = false;
        }
        // The same queue is returned, now missing the records placed on this page.
        return recordQueue;
    }
}
