/*
 * Configures Unity IAP with the gem products and bundles, tells their localized prices, starts a
 * purchase and hands a processed purchase to GameDataHandler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP calls back into this object as its IStoreListener. OnInitialized stores the controller
/// that the price and buy methods need, and ProcessPurchase hands the bought item to
/// GameDataHandler.
/// </summary>
public class IAPHandler : Singleton<IAPHandler>, IStoreListener
{
    [SerializeField] private List<StoreItemIAPScriptableObject> _iapProducts;
    [SerializeField] private List<StoreItemIAPScriptableObject> _iapBundles;

    private IStoreController _storeController;

    public List<StoreItemIAPScriptableObject> IapProducts => _iapProducts;
    public List<StoreItemIAPScriptableObject> IapBundles => _iapBundles;

    public static bool IsInitialized()
    {
        // True only once a live instance has received its controller. The price and buy methods
        // use the controller without checking it, so callers check this first.
        return Instance != null && Instance._storeController != null;
    }

    public override void Awake()
    {
        base.Awake();

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in _iapProducts.Concat(_iapBundles))
        {
            // Every product and bundle is registered as Consumable, so each can be bought any
            // number of times.
            builder.AddProduct(item.ProductID, ProductType.Consumable);
        }
        // Initialization finishes later, through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public string GetLocalizedPriceForProductId(string productId)
    {
        return _storeController.products.WithID(productId).metadata.localizedPriceString;
    }

    public void BuyProduct(StoreItemIAPScriptableObject item)
    {
        _storeController.InitiatePurchase(_storeController.products.WithID(item.ProductID));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The purchased ID is searched for in both lists. An ID in neither list grants nothing,
        // yet the purchase is still reported complete.
        var item = _iapProducts.Concat(_iapBundles).FirstOrDefault(p => p.ProductID == args.purchasedProduct.definition.id);
        if (item != null)
            Singleton<GameDataHandler>.Instance.IapPurchasedSuccessfully(item);

        // Complete tells Unity IAP the purchase is finished, so it is not handed back again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("IAP purchase failed: " + product.definition.id + " " + failureReason);
    }
}
