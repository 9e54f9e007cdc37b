/*
 * Shows a group war palace panel: it fills a reward grid from one fixed city config entry, shows
 * the owning group in the master renderer or an unknown state, and sets the party button from the
 * model's party status. Start resolves the grid, prefab, master, button and model that CommitData
 * relies on. Reward renderers are created lazily, reused and hidden when surplus.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class GroupWarPalaceInfo : UIScriptBehaviour {

    UIGrid mGrid;

    List<UIGoodsItemRenderer> mGoods;
    UIGroupWarFinalGroupRender mMaster;
    UIButton mParty;

    GameObject mRender;
    GroupWarModel mModel;

    protected override void Start() {

        mGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");

        mGoods = new List<UIGoodsItemRenderer>();

        mMaster = UnityHelper.Get<UIGroupWarFinalGroupRender>(transform, "Master");

        mRender = AssetManager.LoadAtControls("GoodsItemRenderer");

        mParty = UnityHelper.GetButton(transform, "Party");

        UIButton btn = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(btn.onClick, OnClickClose);

        mModel = ModelManager.GetModel<GroupWarModel>();

        base.Start();
    }

    protected override void CommitData() {

        GroupWarBuildingInfoValue value = this.mData as GroupWarBuildingInfoValue;

        XmlGvGCity mInfo = XmlModel.Get<XmlGvGCity>(100009);

        if (mInfo != null) {

            string[] citys = mInfo.city_reward.Split('|');

            // Starting at the current count means repeated commits only add renderers for extra
            // rewards and never remove any.
            for (int i = mGoods.Count; i < citys.Length; i++) {

                GameObject go = NGUITools.AddChild(mGrid.gameObject, mRender);
                UIGoodsItemRenderer gir = go.GetComponent<UIGoodsItemRenderer>();

                gir.eventHandler = OnClickGoods;

                mGoods.Add(gir);
            }

            mGrid.repositionNow = true;

            for (int i = 0; i < mGoods.Count; i++) {

                if (i < citys.Length) {

                    // Entries are '|'-separated, each holding bid:id:num as integers, so "1:2:3"
                    // gives bid 1, id 2, num 3; a malformed entry makes int.Parse throw.
                    string[] item = citys[i].Split(':');

                    ResourceValue rv = new ResourceValue();

                    rv.bid = int.Parse(item[0]);
                    rv.id = int.Parse(item[1]);
                    rv.num = int.Parse(item[2]);

                    mGoods[i].Data = rv.ToValueByBID();

                    mGoods[i].gameObject.SetActive(true);

                } else {

                    // Renderers left over from a longer earlier list are hidden, not destroyed.
                    mGoods[i].gameObject.SetActive(false);

                }
            }

        }

        // The as cast yields null for missing or other data types, which shows the unknown state.
        if (value != null) {

            GroupWarGroupInfoValue gv = new GroupWarGroupInfoValue();

            gv.pattern = value.pattern;
            gv.family_name = value.family_name;
            gv.platformid = value.platformid;

            mMaster.SetNormal();

            mMaster.Data = gv;

        } else {

            mMaster.SetUnknown();

        }
     
        UILabel lbl = UnityHelper.GetLabel(mParty, "Label");

        lbl.text = (mModel.PartyStatus == 2) ? "已赴宴" : "慶功宴";

        // Clickable only at status 1; status 2 picks the first label text, any other value the
        // second.
        mParty.isEnabled = mModel.PartyStatus == 1;
 
    }
    void OnClickGoods(string type, object data) {
        UIGoodsItemRenderer.ShowItem(data);
    }
    void OnClickClose() {
        gameObject.SetActive(false);
    }
}
