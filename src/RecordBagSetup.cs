/*
 * Holds the player's record bags as a list of slot arrays, which GameDataHandler loads and saves.
 * The constructor seeds two empty four-slot bags. Start, or the first GetRecordBags call, replaces
 * them with the loaded list. Every insert or removal changes a slot and then saves the whole list
 * straight away. A record lives in at most one slot after InsertRecord, because the method first
 * clears every slot that already holds it.
 */
using System.Collections.Generic;
using UnityEngine;
// ReSharper disable InconsistentNaming

public class RecordBagSetup : Singleton<RecordBagSetup>
{
    private List<RecordScriptableObject[]> _recordBags;

    private bool _bagsLoaded;

    public RecordBagSetup()
    {
        _recordBags = new List<RecordScriptableObject[]>
        {
            new RecordScriptableObject[4],
            new RecordScriptableObject[4]
        };
    }

    private void Start()
    {
        LoadBags();
    }

    private void LoadBags()
    {
        _recordBags = Singleton<GameDataHandler>.Instance.LoadRecordBags();

        _bagsLoaded = true;
    }

    public List<RecordScriptableObject[]> GetRecordBags()
    {
        if (!_bagsLoaded)
        {
            LoadBags();
        }

        return _recordBags;
    }

    /// <summary>
    /// Flattens every bag into one list, with empty slots kept as nulls. Unlike GetRecordBags, it
    /// does not load the bags first.
    /// </summary>
    public List<RecordScriptableObject> GetRecordsInBags()
    {
        List<RecordScriptableObject> tempRecordInBags = new List<RecordScriptableObject>();

        foreach (var bag in _recordBags)
        {
            tempRecordInBags.AddRange(bag);
        }

        return tempRecordInBags;
    }

    public void InsertRecord(RecordScriptableObject record, int bagNumber, int spot)
    {
        // find if it's already in a bag and then remove it from there
        for (var j = 0; j < _recordBags.Count; j++)
        {
            for (var k = 0; k < _recordBags[j].Length; k++)
            {
                if (_recordBags[j][k] == record)
                {
                    // Each call clears one slot and saves, so a record found in several slots is
                    // saved once per slot.
                    RemoveRecord(j, k);
                }
            }
        }

        // in case its bag has been deleted
        if (_recordBags.Count <= bagNumber)
        {
            // Grows the list until bagNumber is a valid index. For example, with 2 bags and
            // bagNumber 3, 3 - 2 + 1 = 2 four-slot bags are added.
            var missingBags = bagNumber - _recordBags.Count + 1;
            for (var i = 0; i < missingBags; i++)
            {
                _recordBags.Add(new RecordScriptableObject[4]);
            }
        }

        // spot must lie within the target bag's array, or the assignment throws.
        _recordBags[bagNumber][spot] = record;

        Singleton<GameDataHandler>.Instance.SaveRecordBags(_recordBags);
    }

    public void RemoveRecord(int bagNumber, int spot)
    {
        if (_recordBags.Count <= bagNumber)
        {
            var missingBags = bagNumber - _recordBags.Count + 1;
            for (var i = 0; i < missingBags; i++)
            {
                _recordBags.Add(new RecordScriptableObject[4]);
            }
        }
        _recordBags[bagNumber][spot] = null;

        Singleton<GameDataHandler>.Instance.SaveRecordBags(_recordBags);
    }

    /// <summary>
    /// Clears every slot holding this record, then saves once more even when no slot matched.
    /// </summary>
    public void RemoveSpecificRecord(RecordScriptableObject record)
    {
        for (var i = 0; i < _recordBags.Count; i++)
        {
            for (var j = 0; j < _recordBags[i].Length; j++)
            {
                if (_recordBags[i][j] == record)
                {
                    RemoveRecord(i, j);
                }
            }
        }

        Singleton<GameDataHandler>.Instance.SaveRecordBags(_recordBags);
    }
}
