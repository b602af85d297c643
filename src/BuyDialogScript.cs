/*
 * Shows a purchase confirmation dialog for one store item. SetupDialogItem spawns a bundle or
 * regular item view under _itemPlace, sets the question text for regular items, and activates the
 * dialog. The Yes button asks Store.Instance to buy the item and closes the dialog only when that
 * call returns true, while No always closes it. Closing clears the item, destroys the spawned view
 * and hides the dialog, so SetupDialogItem must run before either button is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDialogScript : MonoBehaviour {

	private StoreItemScriptableObject _storeItemToBuy = null;

	[SerializeField]
	private GameObject _dialogItemPrefab;

	[SerializeField]
	private GameObject _bundleItemPrefab;

	[SerializeField]
	private RectTransform _itemPlace;

	[SerializeField]
	private Text _questionText;

	[SerializeField]
	private string _buyQuestion;

	[SerializeField]
	private string _adQuestion;

	// for safety sake it's better to use more concrete reference here, so I don't mistakenly 
	// bind this game object to something completelly different
	private StoreItem _uiStoreItem = null; 

	private BundleStoreItem _bundleStoreItem;

	private GameObject _myStoreItemGameObject = null;

	public StoreItemScriptableObject StoreItemToBuy {
		get {
			return this._storeItemToBuy;
		}
	}

	public void SetupDialogItem(StoreItemScriptableObject storeItemToBuy, int stockCount)
	{
		this._storeItemToBuy = storeItemToBuy;
		// Bundle items skip the stock count and the question text, so the text keeps whatever it
		// last held.
		if(this._storeItemToBuy.StoreItemType == Constants.StoreItemTypes.BundleIAP)
		{
			this._myStoreItemGameObject = GameObject.Instantiate(this._bundleItemPrefab, this._itemPlace);
			this._bundleStoreItem = _myStoreItemGameObject.GetComponent<BundleStoreItem>();
			this._bundleStoreItem.SetupBundleItem(this._storeItemToBuy as StoreItemBundleScriptableObject, false);
		}
		else 
		{
			this._myStoreItemGameObject = GameObject.Instantiate(this._dialogItemPrefab, this._itemPlace);
			this._uiStoreItem = _myStoreItemGameObject.GetComponent<StoreItem>();
			this._uiStoreItem.SetupStoreItem(this._storeItemToBuy, false);
			this._uiStoreItem.SetupStock(stockCount);
			// Freebie items get the ad question and every other non-bundle type gets the buy
			// question.
			this._questionText.text = (this._storeItemToBuy.StoreItemType == Constants.StoreItemTypes.Freebie ? this._adQuestion : this._buyQuestion);
		}

		// Index 0 makes the spawned view the first child of _itemPlace.
		this._myStoreItemGameObject.transform.SetSiblingIndex(0);
		this.gameObject.SetActive(true);
	}

	public void YesButtonClicked()
	{
		bool result = Store.Instance.BuyItem(this._storeItemToBuy);

		// close dialog only when buying item was fine
		if(result)
		{
			this.CloseDialog();
		}
	}

	public void NoButtonClicked() 
	{
		this.CloseDialog();
	}

	private void CloseDialog()
{
	this._storeItemToBuy = null;

	// remove dialog instance first 
	GameObject.Destroy(this._myStoreItemGameObject);
	this._myStoreItemGameObject = null;

	this.gameObject.SetActive(false);
}

/// <summary>
/// Refreshes only a regular item view, and does nothing if no regular item has been set up.
/// </summary>
public void UpdateData()
{
	if (this._uiStoreItem != null)
	{
		this._uiStoreItem.UpdateData();
	}
}

}
