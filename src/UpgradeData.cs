/*
 * Serializable upgrade state per record ID: its level and how many copies are owned.
 */
using System;

[Serializable]
public class UpgradeData
{
    public int RecordID;
    public int Level;
    public int OwnedCopies;
}
