/*
 * Shows the final-gift panel: the score target, the claim button state and the gift items from the
 * LuxuryDrawVO that LuxuryDrawController passes in. CommitData sets the button state and rebuilds
 * the item icons each time data is set. Claiming sends a gift request through LuxuryDrawModel and
 * closes the panel; the model's reply then shows the items and re-requests the open data.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuxuryDrawRewardController : UIScriptBehaviour
{
    private UIButton mBtnClose;
    private UIButton mBtnReward;
    private UILabel mLblBtnReward;
    private UIGrid mRewards;
    private List<GameObject> mGame;
    private UILabel mLblDesc;

    protected override void Start()
    {
        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        // Stretches the backdrop to the full screen height.
        background.height = (int)Config.RealHeight;
        UILabel tittle = UnityHelper.GetLabel(this.transform, "Canvas/Top/Label");
        tittle.text = "最終大禮";
        tittle.MakePixelPerfect();
        mBtnClose = UnityHelper.GetButton(this.transform, "Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mBtnReward = UnityHelper.GetButton(this.transform, "Canvas/BtnReward");
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        mRewards = UnityHelper.Get<UIGrid>(this.transform, "Canvas/RewardPanel/RewardList");
        mGame = new List<GameObject>();
        mLblBtnReward = mBtnReward.GetComponentInChildren<UILabel>();
        this.mLblDesc = UnityHelper.GetLabel(this.transform, "Canvas/LabelDesc");
        base.Start();
    }

    private void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    private void OnClickReward()
    {
        LuxuryDrawModel model = ModelManager.GetModel<LuxuryDrawModel>();
        LuxuryDrawVO data = (LuxuryDrawVO)mData;
        ASObject obj = new ASObject();
        // LuxuryDrawController.CommitData copies its activity_id into the VO before the panel
        // receives it.
        obj["activity_id"] = data.activity_id;
        model.DoLuxuryDrawGiftRequest(obj);
        this.gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            LuxuryDrawVO data = (LuxuryDrawVO)mData;
            this.mLblDesc.text = "當天抽獎累計達到[00ff00]" + data.scoreMax + "積分[-]可領取最終大禮\n" + "次日[ffff00]0點[-]清空積分";
            mLblDesc.MakePixelPerfect();
            // levelSpec 1 marks the gift as claimed, so the button stays disabled regardless of
            // score.
            if (data.levelSpec == 1)
            {
                mLblBtnReward.text = "已領取";
                mBtnReward.isEnabled = false;
                mLblBtnReward.color = Color.white;
            }
            else
            {
                // Otherwise the button is enabled only once scoreCur reaches scoreMax: 300 of 300
                // enables it with a yellow label, while 299 keeps it disabled.
                if (data.scoreCur < data.scoreMax)
                {
                    mBtnReward.isEnabled = false;
                    mLblBtnReward.color = Color.white;
                }
                else
                {
                    mBtnReward.isEnabled = true;
                    mLblBtnReward.color = Color.yellow;
                }
                mLblBtnReward.text = "領取獎勵";
            }
            mLblBtnReward.MakePixelPerfect();
            // Icons from the previous data are destroyed so repeated refreshes don't pile them up.
            for (int i = 0; i < mGame.Count; i++)
            {
                GameObject.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
            if (data.item_reward != null)
            {
                for (int i = 0; i < data.item_reward.Count; i++)
                {
                    GameObject instance = Instantiate(prefab) as GameObject;
                    instance.transform.parent = mRewards.transform;
                    instance.transform.localScale = Vector3.one;
                    UIGoodsItemRenderer render = instance.GetComponent<UIGoodsItemRenderer>();
                    // Entries with bid 9 get ctype "resource" before ToValue converts them for the
                    // goods renderer.
                    if (data.item_reward[i].bid == 9)
                    {
                        data.item_reward[i].ctype = "resource";
                    }
                    render.Data = data.item_reward[i].ToValue();
                    render.eventHandler = OnClickItem;
                    mGame.Add(instance);
                }
                mRewards.repositionNow = true;
            }
        }
    }

    private void OnClickItem(string type, object data)
    {
        // Only item clicks carrying data open the detail view; other event types are ignored.
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
