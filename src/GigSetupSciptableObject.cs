/*
 * Editor-created asset for one gig. It holds identifiers, a time value, unlock conditions,
 * star-indexed reward arrays, flyer styling and the dancers to set up.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GigSetup")]
public class GigSetupSciptableObject : ScriptableObject
{
    public int ClubId;
    public int GigId;
    public int LevelId;
    public int GigTime;
    public string GigName;
    public Sprite SelectionSprite;

    public int StarsToUnlock;

    public int RandomDancers;

    [Header("Star Requirements")]
    public int[] StarRequirements;
    [Header("Fame from Stars")]
    public int[] FameFromStars;
    [Header("Cash from Stars")]
    public int[] CashFromStars;

    [Header("Flyer Setup")]
    public int FontSize;
    public Color32 FontColor;
    public int HoursToUnlock;

    /// <summary>
    /// The 4 is only the initial capacity; the list starts empty, and the inspector supplies its
    /// entries.
    /// </summary>
    public List<Constants.DancerInit> DancersWithColors = new List<Constants.DancerInit>(4);
}
