/*
 * Serves the inspector-assigned record assets: the whole array, its count, a lookup by RecordID,
 * and timing values read from the first record's first song.
 */
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class RecordBank : Singleton<RecordBank>
{
    [SerializeField]
    private RecordScriptableObject[] _records;

    public RecordScriptableObject[] GetRecords()
    {
        return _records;
    }

    public int GetRecordsCount()
    {
        return _records.Length;
    }

    public float GetRecordLength()
    {
        return _records[0].Song[0].SourceClip.length;
    }

    public int GetRecordDelta()
    {
        // The start sample of the second event on track 0 of the first record's first song.
        return _records[0].Song[0].GetTrackAtIndex(0).GetAllEvents()[1].StartSample;
    }

    public RecordScriptableObject GetRecordByID(int recordId)
    {
        // Gives null when no record has the ID. If several share the ID, the first in the array
        // wins.
        return _records.FirstOrDefault(record => record.RecordID == recordId);
    }
}
