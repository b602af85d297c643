/*
 * Serializable daily deals state: the date it was saved, plus integer lists of deal records and
 * freebie records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyRecordDealsData
{
    public DateTime SavedDate;

    public List<int> DailyRecordDeals = new List<int>();
    public List<int> FreebieRecords = new List<int>();
}
