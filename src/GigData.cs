/*
 * Serializable result of one gig: its club, gig and level IDs with the score and stars earned.
 */
using System;

[Serializable]
public class GigData
{
    public int ClubId;

    public int GigId;
    public int LevelId;
    public int Score;
    public int Stars;
}
