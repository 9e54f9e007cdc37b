/*
 * Shows one achievement row. It works out which threshold step the current progress matches, then
 * fills the description, title, progress and a single reward icon for that step. It also chooses
 * which of the go button, receive button, level lock label and completed stamp are visible. Start
 * looks up child widgets, creates a goods icon from the GoodsItemRenderer prefab and wires the
 * buttons. CommitData then runs for each data item, which must be a List_taskValue with a matching
 * XmlAchievement row. Clicks go out through eventHandler or UIGoodsItemRenderer.ShowItem.
 */
using System;
using UnityEngine;

public class UIAchievementItemRenderer : UIItemRenderer
{
    private Transform mTextCanvas;
    private Transform mCenter;
    private UILabel mInfoLabel;
    private UILabel mTitleLabel;
    private UILabel mOpenLabel;
    private UILabel mCompleteLabel;
    private UIButton mGoBtn;
    private UIButton mReceiveBtn;
    private UISprite mCarryout;
    /// <summary>
    /// Reward icon created in Start from the GoodsItemRenderer prefab and parented to this row; its
    /// clicks arrive at OnClickItem.
    /// </summary>
    private UIGoodsItemRenderer mGoods;

    protected override void Start()
    {
        mCenter = UnityHelper.Get<Transform>(transform, "Center");
        mTextCanvas = UnityHelper.Get<Transform>(mCenter, "TextCanvas");
        mInfoLabel = UnityHelper.GetLabel(mTextCanvas, "InfoLabel");
        mTitleLabel = UnityHelper.GetLabel(mCenter, "TitleLabel");
        mOpenLabel = UnityHelper.GetLabel(mCenter, "OpenLabel");
        mCompleteLabel = UnityHelper.GetLabel(mCenter, "CompleteLabel");
        mGoBtn = UnityHelper.GetButton(mCenter, "GoBtn");
        mReceiveBtn = UnityHelper.GetButton(mCenter, "ReceiveBtn");
        mCarryout = UnityHelper.GetSprite(mCenter, "Carryout");
        // The goods icon is instantiated here rather than found in the hierarchy, so mGoods is set
        // only once Start has run.
        GameObject item = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject itemObj = Instantiate(item) as GameObject;
        itemObj.transform.parent = transform;
        itemObj.transform.localPosition = new Vector3(-230F, -67F, 1F);
        itemObj.transform.localScale = Vector3.one;
        mGoods = itemObj.GetComponent<UIGoodsItemRenderer>();
        mGoods.eventHandler = OnClickItem;
        base.Start();

        // Button handlers are added after base.Start.
        EventDelegate.Add(mGoBtn.onClick, OnGo);
        EventDelegate.Add(mReceiveBtn.onClick, OnReceive);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List_taskValue temp = mData as List_taskValue;
            XmlAchievement xmlData = XmlModel.Get<XmlAchievement>(temp.id);
            // Thresholds are separated by '|'. With more than one, condition becomes the index of
            // the first threshold equal to num, otherwise it stays 0. Example: "10|20|50" with num
            // 20 gives condition 1, and num 15 matches none, giving 0.
            string[] conditionStr = xmlData.achievement_limit.Split('|');
            int condition = 0;
            if (conditionStr.Length > 1)
            {
                for (int i = 0; i < conditionStr.Length; i++)
                {
                    if (temp.num == int.Parse(conditionStr[i]))
                    {
                        condition = i;
                        break;
                    }

                }
            }

            // The info text is split on the letter N, and parts 0 and 1 surround the inserted
            // value. That value is the elite dungeon's name for EliteDungeon rows, and the
            // threshold itself otherwise.
            string[] textStr = xmlData.achievement_info.Split('N');
            if (textStr.Length > 1)
            {
                if (xmlData.module_name == "EliteDungeon")
                {
                    // For EliteDungeon rows the threshold is read as an XmlEliteDungeon id.
                    XmlEliteDungeon each_data = XmlModel.Get<XmlEliteDungeon>(int.Parse(conditionStr[condition]));
                    mInfoLabel.text = "[580e00]" + textStr[0] + each_data.name + textStr[1] + "[-]";
                }
                else
                {
                    mInfoLabel.text = "[580e00]" + textStr[0] + conditionStr[condition] + textStr[1] + "[-]";
                }

            }
            else
            {
                mInfoLabel.text = "[580e00]" + xmlData.achievement_info + "[-]";
            }

            mTitleLabel.text = "[FFFF00]" + xmlData.title + "[-]";
            // The right-hand number is the threshold value at index condition.
            mCompleteLabel.text = "[663300]進度:[-][000000]" + temp.num + "/" + conditionStr[condition] + "[-]";
            // A level lock overrides the finish state, and only the open label is shown.
            if (GlobalModel.GetUser().level < xmlData.level_limit)
            {
                mGoBtn.gameObject.SetActive(false);
                mReceiveBtn.gameObject.SetActive(false);
                mOpenLabel.gameObject.SetActive(true);
                mCarryout.gameObject.SetActive(false);
                mOpenLabel.text = "[fa0202]" + xmlData.level_limit + "級開啟[-]";
            }
            else
            {
                // Finish 0 shows the go button, finish 1 the receive button, and finish 2 hides
                // both.
                switch (temp.finish)
                {
                    case 0:
                        mGoBtn.gameObject.SetActive(true);
                        mReceiveBtn.gameObject.SetActive(false);
                        mOpenLabel.gameObject.SetActive(false);
                        mCarryout.gameObject.SetActive(false);
                        break;
                    case 1:
                        mGoBtn.gameObject.SetActive(false);
                        mReceiveBtn.gameObject.SetActive(true);
                        mOpenLabel.gameObject.SetActive(false);
                        mCarryout.gameObject.SetActive(false);
                        break;
                    case 2:
                        mGoBtn.gameObject.SetActive(false);
                        mReceiveBtn.gameObject.SetActive(false);
                        mOpenLabel.gameObject.SetActive(false);
                        mCarryout.gameObject.SetActive(false);
                        // The completed stamp appears only at the last threshold step.
                        if (condition >= conditionStr.Length - 1)
                        {
                            mReceiveBtn.gameObject.SetActive(false);
                            mCarryout.gameObject.SetActive(true);
                            // When showAni is 1, a 0.2 second scale from 2.5 down to 1 plays once.
                            // Clearing showAni on the data object keeps later redraws from
                            // replaying it.
                            if (temp.showAni == 1)
                            {
                                mCarryout.transform.localScale = Vector3.one * 2.5f;
                                TweenScale.Begin(mCarryout.gameObject, 0.2f, Vector3.one);
                                temp.showAni = 0;
                            }
                            else
                            {
                                mCarryout.transform.localScale = Vector3.one;
                            }
                        }
                        break;
                }
            }
            mCenter.localPosition = Vector3.one;
            string[] tempRewardAll = xmlData.reward.Split('|');
            // The reward string is split on '|' per threshold step and the part at index condition
            // is parsed; only its first resource is shown.
            mGoods.Data = GetRewardList(tempRewardAll[condition])[0];
            base.CommitData();
        }
    }

    //前往
    private void OnGo()
    {
        AudioManager.PlayButtonSound();
        List_taskValue temp = mData as List_taskValue;
        XmlAchievement xmlData = XmlModel.Get<XmlAchievement>(temp.id);
        // EliteDungeon rows pass the task value and other rows pass the XmlAchievement row, under
        // different event names.
        if (xmlData.module_name == "EliteDungeon")
        {
            eventHandler("Jump_Dungeon_module", temp);
        }
        else
        {
            eventHandler("Jump_module", xmlData);
        }
    }

    //领取
    private void OnReceive()
    {
        AudioManager.PlayButtonSound();
        List_taskValue temp = mData as List_taskValue;
        // Hands the task value to the listener; no request is sent from this class.
        eventHandler("Receive_achievement_awards", temp);
    }

    /// <summary>
    /// Parses '|'-separated parts of three comma fields into values through ToValueByBID. Example:
    /// "1,1001,5" gives bid 1, id 1001 and num 5.
    /// </summary>
    private ListCollection GetRewardList(string listStr)
    {
        string[] tempData = listStr.Split('|');
        ListCollection list = new ListCollection();
        for (int i = 0; i < tempData.Length; i++)
        {
            string[] tempCell = tempData[i].Split(',');
            ResourceValue item = new ResourceValue();
            item.id = int.Parse(tempCell[1]);
            item.num = int.Parse(tempCell[2]);
            item.bid = int.Parse(tempCell[0]);
            list.Add(item.ToValueByBID());
        }
        return list;
    }

    //物品清情况
    void OnClickItem(string type, object data)
    {
        // Only clickGoodsItem events that carry data open the item details.
        if (type == "clickGoodsItem")
        {
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }
}
