/*
 * Shows one daily activity chest: its sprite, the activity threshold from its XmlEverydayGift row,
 * and a state taken from finish. Finish 1 shows the effect, 2 shows the claimed mark, and other
 * values show neither. Clicking the chest opens a reward preview popup whose arguments depend on
 * the same state. ChestReceive raises "Active_receive_award" with the chest id through
 * eventHandler.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIActiveChestItemRenderer : UIItemRenderer
{
    private UISprite mChest;
    private UILabel mActivityNum;
    private UISprite mOverLabel;
    private UISprite mEffect;

    protected override void Start()
    {
        mActivityNum = UnityHelper.GetLabel(transform, "ActivityNum");
        mOverLabel = UnityHelper.GetSprite(transform, "OverLabel");
        mEffect = UnityHelper.GetSprite(transform, "Effect");
        mChest = UnityHelper.GetSprite(transform, "Chest");
        base.Start();
        // The click listener is attached to the whole row's GameObject.
        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List_scoreValue temp = Data as List_scoreValue;
            XmlEverydayGift xmlData = XmlModel.Get<XmlEverydayGift>(temp.id);

            // The sprite name is built from the id, so each chest id needs a sprite named Chest_
            // followed by that id.
            mChest.spriteName = "Chest_" + temp.id;
            mChest.gameObject.SetActive(true);
            mActivityNum.text = xmlData.vitality_limit.ToString();
            if (temp.finish == 1)
            {
                mOverLabel.gameObject.SetActive(false);
                mEffect.gameObject.SetActive(true);
            }
            else if (temp.finish == 2)
            {
                mOverLabel.gameObject.SetActive(true);
                mEffect.gameObject.SetActive(false);
            }
            else
            {
                mOverLabel.gameObject.SetActive(false);
                mEffect.gameObject.SetActive(false);
            }
        }
    }

    //点击宝箱
    void OnClickItem(GameObject go)
    {
        List_scoreValue temp = Data as List_scoreValue;
        XmlEverydayGift xmlData = XmlModel.Get<XmlEverydayGift>(temp.id);
        // Only finish 1 passes true with the 領取 label. Finish 2 passes false with the 已領取 label,
        // and other states pass false with 領取.
        if (temp.finish == 1)
        {
            RewardPreviewPopup.Show(GetRewardList(xmlData.vitality_reward), xmlData.vitality_limit + "活躍寶箱", "[00FF00]完成每日任務收集活躍度可獲得獎勵：[-]", string.Empty, ChestReceive, 0, true, "領取");
        }
        else if (temp.finish == 2)
        {
            RewardPreviewPopup.Show(GetRewardList(xmlData.vitality_reward), xmlData.vitality_limit + "活躍寶箱", "[00FF00]完成每日任務收集活躍度可獲得獎勵：[-]", string.Empty, ChestReceive, 0, false, "已領取");
        }
        else
        {
            RewardPreviewPopup.Show(GetRewardList(xmlData.vitality_reward), xmlData.vitality_limit + "活躍寶箱", "[00FF00]完成每日任務收集活躍度可獲得獎勵：[-]", string.Empty, ChestReceive, 0, false, "領取");
        }
    }

    /// <summary>
    /// Reads the id from the current Data when the popup calls back; the popup's argument is not
    /// used.
    /// </summary>
    private void ChestReceive(object data)
    {
        List_scoreValue temp = Data as List_scoreValue;
        eventHandler("Active_receive_award", temp.id);
    }

    /// <summary>
    /// Parses '|'-separated parts of type, id and count, mapping types 1 to 12 onto a ctype string;
    /// any other type leaves ctype unset. Example: "9,2,500" gives ctype resource, id 2 and num
    /// 500.
    /// </summary>
    private ArrayList GetRewardList(string listStr)
    {
        string[] tempData = listStr.Split('|');
        ArrayList list = new ArrayList();
        for (int i = 0; i < tempData.Length; i++)
        {
            string[] tempCell = tempData[i].Split(',');
            ResourceValue item = new ResourceValue();
            item.id = int.Parse(tempCell[1]);
            item.num = int.Parse(tempCell[2]);
            switch (int.Parse(tempCell[0]))
            {
                case 1:
                    item.ctype = "item";
                    break;
                case 2:
                    item.ctype = "item_freagment";
                    break;
                case 3:
                    item.ctype = "treasure";
                    break;
                case 4:
                    item.ctype = "treasure_freagment";
                    break;
                case 5:
                    item.ctype = "dress";
                    break;
                case 6:
                    item.ctype = "item_consume";
                    break;
                case 7:
                    item.ctype = "hero";
                    break;
                case 8:
                    item.ctype = "hero_fragment";
                    break;
                case 9:
                    item.ctype = "resource";
                    break;
                case 10:
                    item.ctype = "star_gift";
                    break;
                case 11:
                    item.ctype = "box";
                    break;
                case 12:
                    item.ctype = "genuine_energy";
                    break;
            }

            list.Add(item.ToValue());
        }
        return list;
    }
}
