/*
 * Serializable note of which level is unlocking and when its timer started.
 */
using System;

[Serializable]
public class UnlockTimerData
{
    public int LevelId;
    public DateTime UnlockStarted;
}
