/*
 * Switches the stone screen between its insert, identify and package panels through three menu
 * tabs, and opens the seller panel or the explore shop from menu buttons. Start looks up the child
 * panels and menu widgets by name, wires the handlers, and keeps the shared StoneModel, which
 * OnDestroy clears when the screen goes away. Each tab handler shows its own panel and hides the
 * other two. The identify and package handlers then ask that panel's controller to apply its
 * default state.
 */
using UnityEngine;

public class StoneController : Controller
{
    protected GameObject mInsert;
    private GameObject mIdentify;
    private GameObject mPackage;
    private GameObject mSeller;
    private GameObject mMenu;
    private UIToggle mTabInsert;
    private UIToggle mTabIdentify;
    private UIToggle mTabPackage;
    private UIButton mBtnSeller;

    private StoneModel mModel;

    protected override void Start()
    {
        mInsert = UnityHelper.GetObject(transform, "Insert");
        mIdentify = UnityHelper.GetObject(transform, "Identify");
        mPackage = UnityHelper.GetObject(transform, "Package");
        mSeller = UnityHelper.GetObject(transform, "Seller");
        mMenu = UnityHelper.GetObject(transform, "Menu");

        mTabInsert = UnityHelper.Get<UIToggle>(mMenu, "TabInsert");
        mTabIdentify = UnityHelper.Get<UIToggle>(mMenu, "TabIdentify");
        mTabPackage = UnityHelper.Get<UIToggle>(mMenu, "TabPackage");
        mBtnSeller = UnityHelper.GetButton(mMenu, "BtnSeller");
        UIButton btnShop = UnityHelper.GetButton(mMenu, "BtnShop");

        EventDelegate.Add(mTabInsert.onChange, OnChangeInsert);
        EventDelegate.Add(mTabIdentify.onChange, OnChangeIdentify);
        EventDelegate.Add(mTabPackage.onChange, OnChangePackage);
        EventDelegate.Add(mBtnSeller.onClick, OnClickSeller);
        // The shop button is optional; when it is absent, no shop handler is wired.
        if (btnShop != null) EventDelegate.Add(btnShop.onClick, OnClickShop);

        mModel = ModelManager.GetModel<StoneModel>();

        base.Start();
    }

    void OnChangeInsert()
    {
        // onChange fires on both checking and unchecking, so only the tab that became checked
        // rearranges the panels.
        if (mTabInsert.value)
        {
            mInsert.SetActive(true);
            mIdentify.SetActive(false);
            mPackage.SetActive(false);
            // The seller button is shown only while the package tab is active.
            mBtnSeller.gameObject.SetActive(false);
        }
    }

    void OnChangeIdentify()
    {
        if (mTabIdentify.value)
        {
            mInsert.SetActive(false);
            mIdentify.SetActive(true);
            mPackage.SetActive(false);
            mBtnSeller.gameObject.SetActive(false);

            StoneIdentifyController identify = mIdentify.GetComponent<StoneIdentifyController>();
            identify.CheckDefault();
        }
    }

    void OnChangePackage()
    {
        if (mTabPackage.value)
        {
            mInsert.SetActive(false);
            mIdentify.SetActive(false);
            mPackage.SetActive(true);
            mBtnSeller.gameObject.SetActive(true);

            StonePackageController package = mPackage.GetComponent<StonePackageController>();
            package.CheckDefault();
        }
    }

    void OnClickSeller()
    {
        // The menu is hidden along with the package panel, so the seller panel is shown on its
        // own.
        mMenu.SetActive(false);
        mPackage.SetActive(false);
        mSeller.SetActive(true);
    }

    void OnClickShop()
    {
        ExploreModel model = ModelManager.GetModel<ExploreModel>();
        // OpenType is set before the module is shown, so the value is already in place when
        // Explore opens.
        model.OpenType = 1;

        ModuleManager.Show("Explore");
    }

    protected override void OnDestroy()
    {
        if(mModel != null)
        {
            // The shared model is cleared on teardown, and the field is nulled so that a second
            // call does nothing.
            mModel.Clear();
            mModel = null;
        }
    }
}
