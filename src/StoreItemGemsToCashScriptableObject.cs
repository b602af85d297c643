/*
 * Store item asset that sells cash for gems, with the amount given as GigsWorthOfCash.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Gems to Cash", fileName = "Gems to Cash")]
public class StoreItemGemsToCashScriptableObject : StoreItemScriptableObject
{
    public string ItemName;
    public Sprite Sprite;

    [Header("Gems To Cash")]
    public int GigsWorthOfCash;

    public StoreItemGemsToCashScriptableObject()
    {
        // The type is set on every construction because the base field is not serialized.
        StoreItemType = Constants.StoreItemTypes.CashFromGems;
    }
}
