/*
 * Lists the natures for the current route and passes clicks to the controller. Start loads the
 * item prefab into a list with 135-unit rows. CommitData copies the AttributeListVO entries into a
 * reused ListCollection and assigns it as the data provider. Close hides the panel before raising
 * ON_CLICK_ATTRIBUTE_NATURE_CLOSE.
 */
using UnityEngine;

public class AttributeGameNatureCanvas : UIScriptBehaviour {
    private UIListContent mContent;
    private ListCollection mListCollection;

    protected override void Start() {
        mContent = UnityHelper.Get<UIListContent>(transform, "Background/ScrollView/ListContent");
        mContent.ItemRenderer = AssetManager.LoadAtModule("AttributeGameNutreItem", "AttributeGame");
        mContent.itemSize = 135;
        mContent.eventHandler = OnClickItem;
        mListCollection = new ListCollection();
        UIButton mBtnClose = UnityHelper.GetButton(transform, "Background/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        UILabel mTittle = UnityHelper.GetLabel(transform, "Background/Tittle/Label");
        mTittle.text = "祝福效果可疊加，重置前一直有效，每個祭壇最多選擇3個祝福";
        mTittle.MakePixelPerfect();
        base.Start();
    }

    private void OnClickClose() {
        gameObject.SetActive(false);
        onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE_CLOSE, null);
    }

    private void OnClickItem(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE) {
            onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE, data);
        }
    }

    /// <summary>
    /// Marks each entry whose id matches as finish 1 and pushes the change to the list so that row
    /// redraws.
    /// </summary>
    public void OnUpDataItem(int data) {
        for (int i = 0;i < mListCollection.Count;i++) {
            AttributeNatureInfoVO mVo = (AttributeNatureInfoVO)mListCollection[i];
            if (mVo.id == data) {
                mVo.finish = 1;
                mContent.DataProvider.UpdateItem(mVo);
            }
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            AttributeListVO mVo = (AttributeListVO)mData;
            // Cleared first so entries from an earlier route do not remain.
            mListCollection.Clear();
            for (int i = 0;i < mVo.info.Count;i++) {
                mListCollection.Add(mVo.info[i]);
            }
            mContent.DataProvider = mListCollection;
        }
    }
}
