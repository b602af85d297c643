/*
 * Shop menu that builds the Store on the same GameObject when it starts, then checks the store
 * tutorial and highlights the navigation button for the visible tab.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class StoreMenu : SimpleMenu<StoreMenu>
{
    [SerializeField] private ScrollSnap _tabsScrollSnap;
    [SerializeField] private NaviBarHandler _naviBarHandler;
    
    private Store _store;

    /// <summary>
    /// Looks up the Store component only when none is assigned, then builds the shop before the
    /// delayed start runs.
    /// </summary>
    private void Start()
    {
        if (_store == null)
        {
            _store = GetComponent<Store>();
        }

        _store.SetupStore();
        StartCoroutine(LateStart());
    }

    /// <summary>
    /// Waits for the end of two frames so the tutorial check and page highlight run after the shop
    /// setup has been through those frames.
    /// </summary>
    private IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Singleton<TutorialChecker>.Instance.CheckTutorialStatusFor(Constants.TutorialStages.Store);
        
        OnPageScrollValueChanged();
    }

    public void OnPageScrollValueChanged()
    {
        _naviBarHandler.HighlightPageButton(_tabsScrollSnap.CurrentPage());
    }

    /// <summary>
    /// Back is ignored while the buy dialog is open; otherwise the base back handling runs and then
    /// the back-from-store tutorial check.
    /// </summary>
    public override void OnBackPressed()
    {
        if(_store.BuyDialog.gameObject.activeInHierarchy)
            return;
        
        base.OnBackPressed();
        
        Singleton<TutorialChecker>.Instance.CheckTutorialStatusFor(Constants.TutorialStages.BackFromStore);
    }
}
