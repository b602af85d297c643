/*
 * Store item asset for an in-app purchase, identified by ProductID, that carries AmountOfGems.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/IAP", fileName = "IAP")]
public class StoreItemIAPScriptableObject : StoreItemScriptableObject
{
    public string ItemName;
    public Sprite Sprite;

    [Header("IAP")]
    public string ProductID;
    public int AmountOfGems;

    public StoreItemIAPScriptableObject()
    {
        // Subclasses such as the bundle replace this value in their own constructors.
        StoreItemType = Constants.StoreItemTypes.GemsFromIAP;
    }
}
