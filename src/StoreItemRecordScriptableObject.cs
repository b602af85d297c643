/*
 * Store item asset that sells the single record referenced by RecordData and tags itself as the
 * Record type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Record", fileName = "Record")]
public class StoreItemRecordScriptableObject : StoreItemScriptableObject
{
    [Header("Record")]
    public RecordScriptableObject RecordData;

    public StoreItemRecordScriptableObject()
    {
        StoreItemType = Constants.StoreItemTypes.Record;
    }
}
