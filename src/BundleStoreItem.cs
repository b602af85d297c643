/*
 * Fills a store tile from a bundle data asset with its sprite, the price looked up by product ID,
 * and the discount text with their colours. Clicks are forwarded to the store along with that
 * asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleStoreItem : MonoBehaviour
{
	[SerializeField] private Image _myImage;
    [SerializeField] private Text _priceText;
    [SerializeField] private Text _discountText;
    [SerializeField] private Button _myButton;

    private StoreItemBundleScriptableObject _storeItemData;
    private bool _inStore;

    public StoreItemBundleScriptableObject StoreItemData{get { return _storeItemData; }}

    public void SetupBundleItem(StoreItemBundleScriptableObject itemData, bool inStore)
    {
        _storeItemData = itemData;
        _inStore = inStore;

        _myImage.sprite = _storeItemData.Sprite;

        _priceText.text = IAPHandler.Instance.GetLocalizedPriceForProductId(_storeItemData.ProductID);
        _priceText.color = _storeItemData.PriceTextColor;
        _discountText.text = _storeItemData.Discount;
        _discountText.color = _storeItemData.DiscountTextColor;

        // Only the button's enabled flag changes, so outside the store the tile is still shown but
        // does not respond to clicks.
        _myButton.enabled = _inStore;
    }

    public void BundleItemClicked()
    {
        Store.Instance.StoreItemClicked(_storeItemData, 0);
    }
}
