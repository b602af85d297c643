/*
 * Base for store item assets: a price, its currency and an item type that exists only at runtime.
 */
using System;
using UnityEngine;

public abstract class StoreItemScriptableObject : ScriptableObject
{
    [NonSerialized]
    public Constants.StoreItemTypes StoreItemType;

    public Constants.CurrencyTypes CurrencyType;
    public int Price;
}
