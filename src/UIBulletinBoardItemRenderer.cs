/*
 * Adaptive list item for a full bulletin entry. Start prepares a hidden pool of ten reward rows
 * under From. CommitData builds the info text from content and the optional sections, each with a
 * heading, then stacks one UIBBRewardItemRenderer per detail_str entry below the text. It then
 * resizes the item and calls base.CommitData, which notifies the list through commitHandler.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIBulletinBoardItemRenderer : UIAdaptiveItemRenderer
{
    UILabel mTitleLabel;
    UILabel mInfoLabel;

    ArrayList mArray;


    UIAutoSize mAutoSize;
    Transform mFrom;
    protected override void Start()
    {
        mFrom = UnityHelper.Get<Transform>(this.transform, "From");
        mTitleLabel = UnityHelper.GetLabel(this.mFrom, "Title");
        mInfoLabel = UnityHelper.GetLabel(this.mFrom, "Info");
        mAutoSize = this.gameObject.GetComponent<UIAutoSize>();
        // The pool is created only once, even if Start runs again.
        if (mArray == null)
        {
            mArray = new ArrayList();
            GameObject asset = AssetManager.LoadAtModule("BBRewardItemRenderer","BulletinBoard");
            for (int i = 0; i < 10; i++)
            {

                GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
                go.transform.parent = mFrom;
                go.transform.localScale = Vector3.one;
                go.SetActive(false);
                mArray.Add(go);
            }
        }
        base.Start();
    }
    protected override void CommitData()
    {
        if (mData != null)
        {

            BoardsNewsInfoValue data = mData as BoardsNewsInfoValue;
            mTitleLabel.text = "[BD0007]" + data.title;
            //Content
            mInfoLabel.text = string.Empty;
            // Each section is added only when its string is not empty. Content starts the text
            // with the color tag, and the later sections append to it.
            if (data.content != string.Empty)
            {
                mInfoLabel.text = "[422100]" + ConversionStr(data.content) + "\n";
            }
            if (data.enter_str != string.Empty)
            {
                mInfoLabel.text += "【活動入口】\n" + ConversionStr(data.enter_str) + "\n";
            }
            if (data.time_str != string.Empty)
            {
                mInfoLabel.text += "【活動時間】\n" + ConversionStr(data.time_str) + "\n";
            }
            if (data.scope_str != string.Empty)
            {
                mInfoLabel.text += "【活動範圍】\n" + ConversionStr(data.scope_str) + "\n";
            }

            if (data.rule_str != string.Empty)
            {
                mInfoLabel.text += "【活動規則+】\n" + ConversionStr(data.rule_str) + "\n";
            }
            mInfoLabel.text += "\n";

            //Det
            float lasty = mInfoLabel.transform.localPosition.y - mInfoLabel.height - 50;
            for (int i = 0; i < mArray.Count; i++)
            {
                (mArray[i] as GameObject).SetActive(false);
            }
            // The first row sits 50 below the bottom of the info label, and each row moves the
            // next one down by its collider height. For example, a label at y = -40 with height
            // 300 puts the first row at -390, and a 120-tall row puts the second at -510. Entries
            // past the tenth are dropped.
            for (int i = 0; i < data.detail_str.Length; i++)
            {
                if (i >= mArray.Count)
                {
                    break;
                }
                GameObject gob = mArray[i] as GameObject;
                gob.transform.localPosition = new Vector3(0, lasty, 0);
                BoxCollider box = gob.GetComponent<BoxCollider>();
                lasty -= box.size.y;
                UIBBRewardItemRenderer item = gob.GetComponent<UIBBRewardItemRenderer>();
                item.Data = data.detail_str[i];
                gob.SetActive(true);
            }
            //Update Grid and BG
            mAutoSize.Resize();
            // The resize runs first, because base.CommitData calls commitHandler, and that is
            // where the list reads this item's widget size.
            base.CommitData();
        }
    }
    /// <summary>
    /// Turns literal backslash-n sequences into line breaks and "&amp;nbsp;" into spaces.
    /// </summary>
    string ConversionStr(string str)
    {
        return str.Replace("\\n", "\n").Replace("&nbsp;", " ");
    }

}
