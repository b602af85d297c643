/*
 * An IAP store item that also carries a discount label, a list of records with amounts, and two
 * text colors.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Bundle", fileName = "Bundle")]
public class StoreItemBundleScriptableObject : StoreItemIAPScriptableObject
{
    [Header("Bundle")]
    public string Discount;
    public List<StoreItemRecordAndAmount> RecordsAndAmounts;

    public Color PriceTextColor;
    public Color DiscountTextColor;

    public StoreItemBundleScriptableObject()
    {
        // The base constructor runs first and sets GemsFromIAP, which this line overwrites.
        StoreItemType = Constants.StoreItemTypes.BundleIAP;
    }
}
