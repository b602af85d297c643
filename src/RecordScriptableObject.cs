/*
 * Editor-created asset for one record: its ID, artist and song, its color, rarity and type, its
 * materials and sprite, and its Koreography tracks.
 */
using System;
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;

[CreateAssetMenu(fileName = "Record")]
public class RecordScriptableObject : ScriptableObject {

    public int RecordID;

    public string Artist;
    public string SongName;

    public Constants.RecordAndDancerColors RecordAndDancerColor;
    public Constants.RecordRarity RecordRarity;
    public Constants.RecordTypes RecordType;

    public Material RecordLabelMaterial;
    public Material VinylMaterial;

    public List<Koreography> Song;

    [Header("Record Stats")]
    [Range(0.0f, 100)] public int TemptationHit;

    [Space]
    public Sprite RecordSprite;
}
