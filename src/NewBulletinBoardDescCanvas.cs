/*
 * Shows the detail view of one bulletin entry. Start looks up the title sprite, labels, outline
 * widget, scroll panel and reward grid, and sets fixed green section headings using NGUI color
 * markup. CommitData fills them from the BoardsNewsInfoValue in mData: it sizes the title sprite,
 * springs the scroll panel back to a fixed offset, stretches the outline to fit the description,
 * and rebuilds the reward icons from the reward string after destroying the previous batch.
 * Whether a reward string is present decides if the headings show and where the description sits.
 * Clicking a reward icon goes through OnClickItem to UIGoodsItemRenderer.ShowItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewBulletinBoardDescCanvas : UIScriptBehaviour
{
    UILabel mLblTittle;
    UILabel mLblDesc;
    UILabel mLblTime;
    UIGrid mGrid;
    /// <summary>
    /// Reward icon objects created by the last CommitData. They are destroyed and the list cleared
    /// before a new set is built, so icons from earlier entries do not pile up in the grid.
    /// </summary>
    List<GameObject> mGame;
    UILabel mReward;
    UILabel mTime;
    UILabel mDesc;
    UISprite mTittle;
    UIWidget mOutLine;
    UIPanel mPnl;
    protected override void Start()
    {
        // The Outline node under the scroll view. Most of the lookups below are made relative to
        // it.
        Transform parent = UnityHelper.Get<Transform>(this.transform, "Sprite/ScrollView/Outline");
        mPnl = UnityHelper.Get<UIPanel>(this.transform, "Sprite/ScrollView");
        mOutLine = UnityHelper.Get<UIWidget>(this.transform, "Sprite/ScrollView/Outline");
        mTittle = UnityHelper.GetSprite(parent, "Tittle");
        mLblTittle = UnityHelper.GetLabel(parent, "Tittle/Label");
        mLblTime = UnityHelper.GetLabel(parent, "DescTime/Label");
        mLblDesc = UnityHelper.GetLabel(parent, "Desc/Label");
        mGrid = UnityHelper.Get<UIGrid>(parent, "Reward/Grid");
        mGame = new List<GameObject>();

        mReward = UnityHelper.Get<UILabel>(parent,"Reward");
        mReward.text = "[00ff00]給力獎勵";
        mTime = UnityHelper.Get<UILabel>(parent,"DescTime");
        mTime.text = "[00ff00]活動時間";
        mDesc = UnityHelper.Get<UILabel>(parent,"Desc");
        mDesc.text = "[00ff00]活動內容";

        base.Start();
    }
    /// <summary>
    /// Reacts only to the ITEM_CLICK event with non-null data. Other event types and null data are
    /// ignored.
    /// </summary>
    void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            BoardsNewsInfoValue data = (BoardsNewsInfoValue)mData;
            mLblTittle.text = "[ffff00]"+data.title;
			// The sprite width grows with the character count. For example, a 6-character title at
			// font size 24 gives 6 * 24 + 50 = 194.
			mTittle.width = data.title.Length * mLblTittle.fontSize+50;
            mLblTime.text = "[ffff00]" + data.time_str;
            mLblDesc.text = data.content.Replace("\\n","\n");//暂时做下处理
            // Animates the scroll panel toward local position (0, 316, 0) with strength 30, so
            // each committed entry starts at the same scroll spot. The outline height is then set
            // to the description height, plus its depth below the outline origin, plus 100. For
            // example, a height of 400 at y = -92 gives 592.
            SpringPanel.Begin(mPnl.gameObject,new Vector3(0f,316,0f),30f);

            //这里因为高度属性不准再重新赋值下高度
            mOutLine.height = mLblDesc.height + (int)(-mLblDesc.transform.localPosition.y)+100;
            // Clears the icons left over from the previous entry before any new ones are added.
            for(int i = 0;i < mGame.Count;i ++)
            {
                UnityEngine.Object.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            // Both headings are hidden first, so an entry with an empty or null reward shows
            // neither the reward heading nor the time heading.
            mReward.gameObject.SetActive(false);
            mTime.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(data.reward))
            {
                mReward.gameObject.SetActive(true);
                mTime.gameObject.SetActive(true);
                // Entries are separated by '|', and each entry has the form "bid:id:num". For
                // example, "1:1001:5|9:2:100" makes two icons, the first with bid 1, id 1001 and
                // num 5. A non-numeric part throws FormatException, and fewer than three parts
                // throws IndexOutOfRangeException.
                string[] giveArr = data.reward.Split('|');
                for (int i = 0; i < giveArr.Length; i++)
                {
                    // Each icon is a fresh instance of the GoodsItemRenderer prefab, parented to
                    // the grid with zero position and unit scale. The grid arranges it later.
                    GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
                    GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
                    go.transform.parent = this.mGrid.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    mGame.Add(go);
                    UIGoodsItemRenderer Item = go.GetComponent<UIGoodsItemRenderer>();
                    ResourceValue res = new ResourceValue();
                    res.id = int.Parse(giveArr[i].Split(':')[1]);
                    res.bid = int.Parse(giveArr[i].Split(':')[0]);
                    res.num = int.Parse(giveArr[i].Split(':')[2]);
                    Item.Data = res.ToValueByBID();
                    Item.eventHandler = OnClickItem;

                }
                // Asks the UIGrid to lay out the newly added icons on its next update.
                mGrid.repositionNow = true;
                // With rewards, the description moves down to y = -319 to leave room for the
                // reward row. Without rewards, it sits at y = -92.
                this.mDesc.transform.localPosition = new Vector3(this.mDesc.transform.localPosition.x,-319);

            }
            else
            {

                        this.mDesc.transform.localPosition = new Vector3(this.mDesc.transform.localPosition.x,-92);
            }


        }
    }
}
