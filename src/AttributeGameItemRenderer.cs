/*
 * Renders one route from an AttributeRouteVO and its route XML row. level_style picks which of the
 * battle, box or nature icons is visible, flag and type pick the sprite state, and type also sets
 * how many of three fire sprites stay lit. A click forwards the item's data as
 * ON_CLICK_ATTRIBUTE_ITEM to the list's handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameItemRenderer : UIItemRenderer {
    private Transform mBattle;
    private Transform mBox;
    private Transform mNature;
    private Transform mEffect;
    private UISprite mBattleIcon;
    private UISprite mBoxIcon;
    private UISprite mNatureIcon;
    private UILabel mLbl;
    private Animation mAnima;
    private List<GameObject> mFire;

    protected override void Start() {
        mEffect = UnityHelper.Get<Transform>(transform, "Effect");
        mEffect.gameObject.SetActive(false);
        mBattle = UnityHelper.Get<Transform>(transform, "Battle");
        mBattle.gameObject.SetActive(false);
        mBattleIcon = UnityHelper.GetSprite(mBattle, "Sprite");
        mBox = UnityHelper.Get<Transform>(transform, "Box");
        mBox.gameObject.SetActive(false);
        mBoxIcon = UnityHelper.GetSprite(mBox, "Sprite");
        mAnima = UnityHelper.Get<Animation>(mBox, "Sprite");
        mAnima.enabled = false;
        mNature = UnityHelper.Get<Transform>(transform, "Nature");
        mNature.gameObject.SetActive(false);
        mNatureIcon = UnityHelper.GetSprite(mNature, "Sprite");
        mFire = new List<GameObject>();
        // The fires are children of the nature icon, added in order Fire1 to Fire3; CommitData
        // hides them from the front of this list.
        UISprite mFire1 = UnityHelper.GetSprite(mNatureIcon, "Fire1");
        mFire.Add(mFire1.gameObject);
        UISprite mFire2 = UnityHelper.GetSprite(mNatureIcon, "Fire2");
        mFire.Add(mFire2.gameObject);
        UISprite mFire3 = UnityHelper.GetSprite(mNatureIcon, "Fire3");
        mFire.Add(mFire3.gameObject);
        UIEventListener.Get(gameObject).onClick = OnClickItem;

        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;
        mLbl.MakePixelPerfect();
        base.Start();
    }

    private void OnClickItem(GameObject go) {
        if (eventHandler != null) {
            eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM, mData);
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            AttributeRouteVO mVo = (AttributeRouteVO)mData;
            XmlAttributegameRoute mRoute = XmlModel.Get<XmlAttributegameRoute>(mVo.id);
            mBattle.gameObject.SetActive(mRoute.level_style == 1);
            mBox.gameObject.SetActive(mRoute.level_style == 2);
            mNature.gameObject.SetActive(mRoute.level_style == 3);
            // The effect shows only when flag equals the route's own id and both type and next are
            // non-zero.
            mEffect.gameObject.SetActive(mVo.flag == mVo.id && mVo.type != 0 && mVo.next != 0);
            mAnima.enabled = (mRoute.level_style == 2 && mVo.type != 0);
            for (int i = 0;i < mFire.Count;i++) {
                mFire[i].gameObject.SetActive(!(mVo.flag == 0));
            }
            string mName = string.Empty;
            // Order matters: flag 0 gives "disabled", flag > 0 "normal", and type 0 overrides
            // either with "win". A negative flag with non-zero type leaves the name empty, giving
            // "battle_".
            if (mVo.flag == 0) {
                mName = "disabled";
            }
            if (mVo.flag > 0) {
                mName = "normal";
            }
            if (mVo.type == 0) {
                mName = "win";
            }
            if (mRoute.level_style_01 == "106") {
                mName += "_1";
            }
            mBattleIcon.spriteName = "battle_" + mName;
            mBoxIcon.spriteName = "treasure_" + mName;
            mNatureIcon.spriteName = "nature_" + mName;
            // Hides the first Count - |type| fires: type 1 hides Fire1 and Fire2 leaving Fire3,
            // type 0 hides all three, and |type| of 3 or more hides none.
            for (int j = (mFire.Count - System.Math.Abs(mVo.type)),i = 0;i < j;i++) {
                mFire[i].gameObject.SetActive(false);
            }
            // Only battle routes get a label, showing level_num from the level row keyed by
            // level_style_01.
            mLbl.text = mRoute.level_style == 1 ? "[00ff00]" + XmlModel.Get<XmlAttributeGameLevel>(mRoute.level_style_01).level_num + "鑑識點" : string.Empty;
            mLbl.MakePixelPerfect();
        }
    }
}
