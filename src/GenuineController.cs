/*
 * Shows three tabbed sub-panels (get, shop, bag) under one screen and passes model data to
 * whichever panel is visible. Start adds the header widget, sizes the background, sends two
 * GenuineModel requests and registers observers for their results. It then resets all three
 * toggles and lets OpenType switch on the tab the model asked for. Each toggle callback shows
 * exactly one panel and hands it its data. Exchange results collect in a shop collection that the
 * shop tab receives when selected, and the bag tab reads the global model's list. OnDestroy
 * removes both observers.
 */
using System;
using UnityEngine;

public class GenuineController : UIAutoCommitBehaviour 
{
    public UITexture background;
    public UIToggle tabGenuineGet;
    public UIToggle tabGenuineShop;
    public UIToggle tabGenuineBag;
    
    private GenuineGetController mGenuineGet;
    private GenuineShopController mGenuineShop;
    private GenuineBagController mGenuineBag;
    private ListCollection mShopCollection;
    private GlobalModel mGlobalModel;
    private GenuineModel mGenuineModel;

    protected override void Start() 
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mShopCollection = new ListCollection();
        // 顶部信息
        Transform border = (Transform)UnityHelper.Get<Transform>(transform, "Border");
        GameObject subUserInfo = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject instance = Instantiate(subUserInfo) as GameObject;
        instance.transform.parent = border.gameObject.transform;
        instance.transform.localPosition = new Vector3(0, -27, 0);
        instance.transform.localScale = Vector3.one;
        mGenuineGet = UnityHelper.Get<GenuineGetController>(transform, "GenuineGet");
        mGenuineShop = UnityHelper.Get<GenuineShopController>(transform, "GenuineShop");
        mGenuineBag = UnityHelper.Get<GenuineBagController>(transform, "GenuineBag");

        // The background is at least 960 tall: a RealHeight of 800 gives 960, and 1136 gives 1136.
        // It is then moved down by half the real height.
        background.height = Math.Max((int)Config.RealHeight, 960);
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        mGenuineModel = ModelManager.GetModel<GenuineModel>();
        // Both requests are answered through the two observers registered just below.
        mGenuineModel.DoGetGenuineListRequest();
        mGenuineModel.DoOpenChangeEnergyRequest();
        mGenuineModel.AddObserver("openChangeEnergyResult", OnOpenChangeEnergyResult);
        mGenuineModel.AddObserver("getGenuineListResult", OnGetGenuineListResult);

        mGenuineGet.gameObject.SetActive(true);
        mGenuineShop.gameObject.SetActive(false);
        mGenuineBag.gameObject.SetActive(false);
        EventDelegate.Add(tabGenuineGet.onChange, OnGenuineGet);
        // The change delegates are attached before the values are reset to false, so OpenType's
        // later assignment of true fires the matching handler.
        tabGenuineGet.value = false;
        EventDelegate.Add(tabGenuineShop.onChange, OnGenuineShop);
        tabGenuineShop.value = false;
        EventDelegate.Add(tabGenuineBag.onChange, OnGenuineBag);
        tabGenuineBag.value = false;
        OpenType();
        base.Start();
    }

    void OnDestroy()
    {
        if (mGenuineModel != null)
        {
            mGenuineModel.RemoveObserver("getGenuineListResult", OnGetGenuineListResult);
            mGenuineModel.RemoveObserver("openChangeEnergyResult", OnOpenChangeEnergyResult);
            mGenuineModel = null;
        }
    }

    private void OpenType()
    {
        // A value outside 0–2 selects no tab, and the Get panel activated above stays visible.
        switch (mGenuineModel.OpenType)
        {
            case 0:
                tabGenuineGet.value = true;
                break;
            case 1:
                tabGenuineShop.value = true;
                break;
            case 2:
                tabGenuineBag.value = true;
                break;
        }
        // Resetting to 0 means the next opening defaults to the get tab unless the model is set
        // again first.
        mGenuineModel.OpenType = 0;
    }

    private void OnOpenChangeEnergyResult(object data)
    {
        GenuineVO vo = (GenuineVO)data;
        // Each result appends to the shop collection. item_type 0 makes GenuineItemRenderer handle
        // a click as a regular entry rather than raise a "check" event.
        foreach (GenuineValue value in vo.listvo)
        {
            value.item_type = 0;
            mShopCollection.Add(value);
        }
    }

    private void OnGetGenuineListResult(object data)
    {
        mGenuineGet.Data = mGenuineModel.GenuineVO;
        mGenuineGet.InvalidNow();
    }

    private void OnGenuineGet()
    {
        // onChange fires on both select and deselect, so the panel switch only happens when this
        // toggle turns on.
        if (tabGenuineGet.value)
        {
            mGenuineGet.gameObject.SetActive(true);
            mGenuineShop.gameObject.SetActive(false);
            mGenuineBag.gameObject.SetActive(false);
            // The get panel is refilled only when the model's Invalidate flag is set; otherwise it
            // keeps its current contents.
            if (mGenuineModel.Invalidate)
            {
                mGenuineGet.Data = mGenuineModel.GenuineVO;
                mGenuineGet.InvalidNow();
            }
        }
    }

    private void OnGenuineShop()
    {
        if (tabGenuineShop.value)
        {
            mGenuineGet.gameObject.SetActive(false);
            mGenuineShop.gameObject.SetActive(true);
            mGenuineBag.gameObject.SetActive(false);
            mGenuineShop.Data = mShopCollection;
        }
    }

    private void OnGenuineBag()
    {
        if (tabGenuineBag.value)
        {
            mGenuineGet.gameObject.SetActive(false);
            mGenuineShop.gameObject.SetActive(false);
            mGenuineBag.gameObject.SetActive(true);
            // The bag panel is refilled from the global model's Genuines every time the tab is
            // selected.
            mGenuineBag.Data = mGlobalModel.Genuines;
            mGenuineBag.InvalidNow();
        }
    }
}
