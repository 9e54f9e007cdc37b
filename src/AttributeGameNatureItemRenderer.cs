/*
 * Draws one nature row: icon, name and description from the altar row keyed by aid. It shows
 * either the gold price (finish 0) or the finished flag with a dark overlay (finish 1). Clicks
 * pass the row's data up as ON_CLICK_ATTRIBUTE_NATURE, and the controller acts only on unfinished
 * entries.
 */
using UnityEngine;

public class AttributeGameNatureItemRenderer : UIItemRenderer {
    private UISprite mIcon;
    private UISprite mFlag;
    private UILabel mLblDesc;
    private UILabel mLblGold;
    private GameObject mBlack;
    private GameObject mGold;

    protected override void Start() {
        mIcon = UnityHelper.GetSprite(transform, "Background/Icon");
        mFlag = UnityHelper.GetSprite(transform, "Background/Flag");
        mFlag.gameObject.SetActive(false);
        mLblDesc = UnityHelper.GetLabel(transform, "Background/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();
        mGold = UnityHelper.GetObject(transform, "Background/Gold");
        mGold.gameObject.SetActive(false);
        mLblGold = UnityHelper.GetLabel(mGold, "icon/Label");
        mLblGold.text = string.Empty;
        mLblGold.MakePixelPerfect();
        mBlack = UnityHelper.GetObject(transform, "bg");
        mBlack.SetActive(false);
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    private void OnClickItem(GameObject go) {
        if (eventHandler != null) {
            eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE, mData);
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            AttributeNatureInfoVO mVo = (AttributeNatureInfoVO)mData;
            XmlAttributegameAltar mXml = XmlModel.Get<XmlAttributegameAltar>(mVo.aid);
            // If finish is neither 0 nor 1, flag, price and overlay are all hidden.
            mFlag.gameObject.SetActive(mVo.finish == 1);
            mGold.gameObject.SetActive(mVo.finish == 0);
            mBlack.SetActive(mVo.finish == 1);
            mIcon.spriteName = mXml.icon;
            // MakePixelPerfect sizes the sprite to its source, then width and height set it to 80
            // by 80, so every icon ends up the same size.
            mIcon.MakePixelPerfect();
            mIcon.width = 80;
            mIcon.height = 80;
            mLblGold.text = mVo.money.ToString();
            mLblGold.MakePixelPerfect();
            mLblDesc.text = mXml.name + "\n" + mXml.info;
            mLblDesc.MakePixelPerfect();
        }
    }
}
