/*
 * Serializable pairing of a record asset with an amount, used for store items.
 */
using System;

[Serializable]
public class StoreItemRecordAndAmount
{
    public RecordScriptableObject Record;
    public int Amount;
}
