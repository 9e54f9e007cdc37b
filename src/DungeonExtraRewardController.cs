/*
 * A popup listing extra reward items under a randomly chosen flavor line. Setting Data schedules a
 * commit that fills the prefab's ItemListSprite and sizes the frame to the item count. Both Close
 * and GetReward close the popup, clearing DungeonModel.mExtraReward and destroying the object, and
 * OnDestroy detaches both handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonExtraRewardController : UIAutoCommitBehaviour
{
    private UISprite background;
    private UIButton close;
    private UIButton getReward;
    private UILabel rewardDescLabel;
    private UIPanel itemListGO;

    private ItemValue[] mData;

    private DungeonModel mModel;

    /// <summary>
    /// Flavor lines. CommitData picks one at random on each commit.
    /// </summary>
    private string[] rewardDesc = new string[]{
        "副本的守門伯伯挺喜歡你，送給了你以下物品：",
        "替受傷的汪星人包紮，汪星人給你帶來了這個：",
        "調戲喵星人時慘遭抓傷，喵星人的主人給你賠禮道歉了：",
        "強行對路過的少女進行搜身，搜出了以下物品:",
        "根據藏寶圖的指示，在副本中挖出了以下物品：",
        "打副本時不幸扭傷了腳，收到了武士們的慰問品：",
        "在這場生與死的較量中，你輕鬆贏得了額外獎勵：",
        "基友本想向你丟肥皂，卻錯手丟出了以下物品：",
        "守關武士被虐的很爽，希望你下次再來，以下是小小心意："
    };

    public ItemValue[] Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    protected override void Start()
    {
        background = UnityHelper.GetSprite(transform, "Popup/Background");
        close = UnityHelper.GetButton(transform, "Popup/Background/Close");
        getReward = UnityHelper.GetButton(transform, "Popup/GetReward");
        rewardDescLabel = UnityHelper.GetLabel(transform, "Popup/Background/RewardDescLabel");
        // The list is a child that already exists in the prefab and is found here once. Unlike the
        // box reward popup, it is never instantiated.
        itemListGO = UnityHelper.Get<UIPanel>(transform, "Popup/ItemListSprite");

        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(getReward.onClick, OnClose);
        mModel = ModelManager.GetModel<DungeonModel>();

        base.Start();
    }

    void OnDestroy()
    {
        if (close != null)
        {
            EventDelegate.Remove(close.onClick, OnClose);
        }
        if (getReward != null)
        {

            EventDelegate.Remove(getReward.onClick, OnClose);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            int descNum = NGUITools.RandomRange(0, rewardDesc.Length - 1);
            // The prefix is an NGUI color tag that applies to the whole line.
            rewardDescLabel.text = "[4A190A]" + rewardDesc[descNum];
            // An empty array leaves the list and frame as they are laid out in the prefab.
            int _rewardLength = mData.Length;
            if (_rewardLength > 0)
            {
                itemListGO.transform.localScale = Vector3.one;
                itemListGO.transform.localPosition = new Vector3(0f, 180, 0);

                ItemListSprite _sprite = itemListGO.GetComponent<ItemListSprite>();
                _sprite.displayNum = 4;
                _sprite.isTitle = false;
                _sprite.Data = mData;
                _sprite.background.spriteName = "cell9s";

                //根據道具數量隨背景框自適應高度
                if (_rewardLength <= _sprite.displayNum)
                {
                    // Uses the same size tiers as the box reward popup: up to 4 items give a frame
                    // 400 high, 5 to 8 give 550, and more give 700. The window and collider shift
                    // by half the extra height. For example, 9 items give a frame 700 high, the
                    // window at -RealHeight/2 and the collider center at 0.
                    background.height = 400;
                    getReward.transform.localPosition = new Vector3(0f, -30f, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2 - 150, 0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f, 150, 0);
                }
                else if (_rewardLength > _sprite.displayNum && _rewardLength <= _sprite.displayNum * 2)
                {
                    background.height = 550;
                    getReward.transform.localPosition = new Vector3(0f, -180f, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2 - 75, 0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f, 75, 0);
                }
                else
                {
                    background.height = 700;
                    getReward.transform.localPosition = new Vector3(0f, -320f, 0);
                    transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
                    this.GetComponent<BoxCollider>().center = new Vector3(0f, 0, 0);
                }
            }
        }
    }

    void OnClose()
    {
        // Cleared before destroying, so the model no longer holds the rewards this popup showed.
        mModel.mExtraReward = null;
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
