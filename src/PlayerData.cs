/*
 * Serializable player profile that starts at 1000 cash, zero fame and zero gems, and holds a list
 * of record IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
    public string Name = "DJ PlayerName";
    public int Cash = 1000;
    public int Fame = 0;
    public int Gems = 0;
    public List<int> RecordIDs;
}
