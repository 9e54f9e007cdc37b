/*
 * Controls the spare-dress list panel. Start sizes the scroll panel to the screen, fills the list
 * from DressModel.GetBackupDresses, and shows a tip label when the list is empty. Row actions and
 * DressPopup actions both go through RenderHandler, which sends set-up or strengthen requests
 * through DressModel or opens a reused strengthen popup. A successful set-up returns to the dress
 * form.
 */
using UnityEngine;

public class DressListController : MonoBehaviour
{
    private GameObject mDressForm;

    private UIPanel mListPanel;

    private UIListContent mListContent;

    private UIButton mBackButton;

    private GameObject mTips;

    private DressStrengthenPopup mStrengthenPopup;

    private DressModel mDressModel;

    private void Start()
    {
        mDressForm = UnityHelper.GetObject(transform.parent, "DressForm");
        mListPanel = UnityHelper.Get<UIPanel>(transform, "ScrollPanel");
        mBackButton = UnityHelper.Get<UIButton>(transform, "Top/Back");
        mTips = UnityHelper.GetObject(transform, "Label");

        Vector4 clipRegion = mListPanel.baseClipRegion;
        // The clip height is the screen height minus 276, and its centre is moved down by half
        // that height so the top edge stays at the panel origin. For example, a height of 960
        // gives w 684 and y -342, spanning 0 to -684.
        clipRegion.w = Config.RealHeight - 276f;
        clipRegion.y = -clipRegion.w / 2f;
        mListPanel.baseClipRegion = clipRegion;

        mDressModel = ModelManager.GetModel<DressModel>();
        mDressModel.AddObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
        mDressModel.AddObserver(DressEventType.STRENGTHEN_SUCCEED, OnStrengthenSucceed);

        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = RenderHandler;
        mListContent.ItemRenderer = AssetManager.LoadAtModule("DressBackupItemRenderer", "Dress");
        mListContent.DataProvider = mDressModel.GetBackupDresses();
        mListContent.InvalidAnimateNow(1);
        // The tip is set only in Start; OnEnable refreshes the list without changing it.
        mTips.SetActive(mListContent.DataProvider.Count == 0);

        EventDelegate.Add(mBackButton.onClick, OnClickBack);
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start on first activation, when mListContent is still null.
        // Later re-activations reload the model's current backup list.
        if (mListContent != null)
        {
            mListContent.DataProvider = mDressModel.GetBackupDresses();
        }
    }

    private void OnDestroy()
    {
        if (mDressModel != null)
        {
            // Clearing drops DressModel's cached setup and backup dresses, so the next screen
            // rebuilds them from GlobalModel.
            mDressModel.Clear();
            mDressModel.RemoveObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
            mDressModel.RemoveObserver(DressEventType.STRENGTHEN_SUCCEED, OnStrengthenSucceed);
            mDressModel = null;
        }
    }

    private void ShowStrengthenPopup(object data)
    {
        if (mStrengthenPopup == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("DressStrengthenPopup", "Dress");
            GameObject popup = NGUITools.AddChild(gameObject, prefab);
            mStrengthenPopup = popup.GetComponent<DressStrengthenPopup>();
            mStrengthenPopup.onTrigger = OnStrengthenTrigger;
        }
        mStrengthenPopup.gameObject.SetActive(true);
        mStrengthenPopup.Data = data;
    }

    private void OnStrengthenTrigger(string type, object data)
    {
        if (type == DressEventType.CLOSE_STRENGTHEN)
        {
            Destroy(mStrengthenPopup.gameObject);
            mStrengthenPopup = null;
            return;
        }
        if (type == DressEventType.STRENGTHEN_DRESS)
        {
            EquipDressValue value = data as EquipDressValue;
            mDressModel.DoStrengthen(value.etid);
            return;
        }
    }

    private void OnClickBack()
    {
        mDressForm.SetActive(true);
        gameObject.SetActive(false);
    }

    private void OnSetupSucceed(object data)
    {
        OnClickBack();
    }

    private void OnStrengthenSucceed(object data)
    {
        if (mStrengthenPopup != null)
        {
            mStrengthenPopup.PlayEffect();
        }
    }

    private void RenderHandler(string type, object data)
    {
        EquipDressValue value = data as EquipDressValue;
        if (type == DressEventType.SETUP_DRESS)
        {
            mDressModel.DoSetup(value.etid);
        }
        else if (type == DressEventType.SHOW_DRESS)
        {
            // This same handler is passed to DressPopup, so the popup's actions return here
            // alongside row events.
            DressPopup.Show(value, 10, RenderHandler);
        }
        else if (type == "DressStrengthen")
        {
            ShowStrengthenPopup(data);
        }
    }

}
