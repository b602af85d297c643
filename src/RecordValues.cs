/*
 * Looks up a record's impact, reach and price from an inspector table grouped first by rarity,
 * then by record type.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordValues : Singleton<RecordValues>
{
    [SerializeField]
    private List<RecordSetups> _recordStatValues;

    public RecordStats GetRecordStats(RecordScriptableObject record)
    {
        // Both lookups return the first match. If no rarity group matches, the outer Find returns
        // null and the chained access throws. If no type matches, the result is null.
        return _recordStatValues.Find(x => x.RecordRarity == record.RecordRarity).RecordStatses.Find(y => y.RecordType == record.RecordType);
    }
    
    [System.Serializable]
    private class RecordSetups
    {
        public Constants.RecordRarity RecordRarity;

        public List<RecordStats> RecordStatses;
    }

    [System.Serializable]
    public class RecordStats
    {
        public Constants.RecordTypes RecordType;
        
        public float Impact;
        public float Reach;

        public int Price;
    }
}
