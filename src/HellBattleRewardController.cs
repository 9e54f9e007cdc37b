/*
 * Stage reward popup. CommitData expects a BattleHellRewardValue and a HellBattleModel that
 * already holds HellId and Silver. It sets the title, the stage reward text from XmlHellArmy and
 * the star count, then rebuilds the grid. The grid holds one silver icon followed by every item of
 * every reward tier, each a GoodsItemRenderer copy under a UIGrid that shows its details on click.
 */
using System.Collections.Generic;
using UnityEngine;

public class HellBattleRewardController : UIScriptBehaviour
{
    private UILabel mLblTittle;
    private UILabel mLblDesc;
    private UILabel mLblStar;
    private UIPanel mPnlReward;
    private UIGrid mListContent;
    private List<GameObject> mListCollection;
    private UIButton mBtnReturn;
    protected override void Start()
    {
        mLblTittle = UnityHelper.GetLabel(transform, "Canvas/Tittle/LabelTittle");
        mLblTittle.text = string.Empty;
        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        mLblDesc.text = string.Empty;
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Canvas/ScrollView");
        mListContent = mPnlReward.GetComponentInChildren<UIGrid>();
        mListContent.cellWidth = 100f;
        mBtnReturn = UnityHelper.GetButton(transform, "Canvas/BtnReturn");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);
        // The star label is looked up under the description label, not the popup root.
        mLblStar = UnityHelper.GetLabel(mLblDesc,"Star/Label");
        mListCollection = new List<GameObject>();

        UILabel mLblReward = UnityHelper.GetLabel(transform, "Canvas/Label");
        mLblReward.text = "[f4fd01]得星數越多關卡獎勵越豐厚";
        mLblReward.MakePixelPerfect();

        base.Start();
    }

    private void OnClickReturn()
    {
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleModel mModel = ModelManager.GetModel<HellBattleModel>();
            BattleHellRewardValue vo = (BattleHellRewardValue)mData;
            mLblTittle.text = "關卡獎勵";
            mLblTittle.MakePixelPerfect();
            // XmlModel.Get is keyed by mModel.HellId, so HellId must be set before data is
            // committed.
            mLblDesc.text = XmlModel.Get<XmlHellArmy>(mModel.HellId).reward_info;
            mLblDesc.MakePixelPerfect();
            mLblStar.text = "[ffff00]" + vo.section_star.ToString();
            mLblStar.MakePixelPerfect();
            // Old icons are destroyed first, so committing again replaces the grid contents
            // instead of adding to them.
            for (int i = 0; i < mListCollection.Count; i++)
            {
                Destroy(mListCollection[i].gameObject);
            }
            mListCollection.Clear();
            GameObject gameObj = AssetManager.LoadAtControls("GoodsItemRenderer");
            GameObject item0 = Instantiate(gameObj) as GameObject;
            item0.transform.parent = mListContent.transform;
            item0.transform.localScale = Vector3.one;
            item0.transform.localPosition = Vector3.zero;
            // The first icon shows the silver that HellBattleModel cached from its last successful
            // StartBreakHell reply, built as a resource with a fixed bid and id.
            ResourceValue value0 = new ResourceValue();
            value0.bid = 9;
            value0.id = 99901;
            value0.num = mModel.Silver;
            value0.ctype = "resource";
            UIGoodsItemRenderer goods0 = item0.GetComponent<UIGoodsItemRenderer>();
            item0.GetComponent<BoxCollider>().size = new Vector2(110, 110);
            goods0.Data = value0.ToValue();
            goods0.eventHandler = OnClickItem;
            mListCollection.Add(item0);
            // Tiers are flattened in order; for example, two tiers of 2 and 3 items give 1 + 2 + 3
            // = 6 icons.
            for (int i = 0; i < vo.reward.Length;i++)
            {
                BattleHellRewardInfoValue voo = vo.reward[i];
                for (int j = 0; j < voo.reward.Length;j++)
                {
                    GameObject item = Instantiate(gameObj) as GameObject;
                    item.transform.parent = mListContent.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    UIGoodsItemRenderer goods = item.GetComponent<UIGoodsItemRenderer>();
                    item.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                    goods.Data = voo.reward[j].ToValue();
                    goods.eventHandler = OnClickItem;
                    mListCollection.Add(item);
                }
            }
            // repositionNow makes the grid lay out its new children on its next update.
            mListContent.repositionNow = true;
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
