/*
 * Runs the wash screen for one awaken skill slot. CommitData builds a grid of candidate skills
 * from the random config for the slot, highlights the pending wash result, and shows the current
 * skill and the wash price. The wash and confirm buttons pass the current skill record to
 * onTrigger. When a wash result arrives, OnSkillResult starts a timer-driven chase that moves a
 * highlight around the grid. The chase runs two full laps, then a slower lap that stops on the
 * result, and after a delay OnCreateAward announces completion and enables confirm.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwakeSkillRandomCanvas : UIScriptBehaviour
{
    private UIButton mBtnReturn;
    private UIButton mBtnWash;
    private UIButton mBtnSkill;
    private UIGrid mGrid;
    private List<LuxuryDrawItemRenderer> mGame;
    private UIGoodsItemRenderer mItemRenderer;
    private UILabel mLblDesc;
    private UISprite mGold;
    private UILabel mLblGold;
    private UISprite mItemPrice;
    private UILabel mLblItemPrice;
    private Transform mBox;
    /// <summary>
    /// Steps left in the current lap. It counts down from the candidate count to 0.
    /// </summary>
    private int mTime;
    /// <summary>
    /// Laps left in the chase. It starts at 3, and the last lap is the one that can stop on the
    /// result.
    /// </summary>
    private int mPlayNum;
    /// <summary>
    /// Lap step at which the highlight stops. It is converted from a grid index by the same mapping
    /// that OnPlay uses.
    /// </summary>
    private int mAwardIndex;
    public AwakeSkillRandomCanvas()
    {
    }

    protected override void Start()
    {
        SubUserInfoController.Show(transform, 51, (int)Config.RealHeight / 2 - 68);

        mBtnReturn = UnityHelper.GetButton(transform, "Background/Canvas/BtnReturn");
        mBtnReturn.onClick.Add(new EventDelegate(OnClickReturn));
        UILabel lblReturnText = UnityHelper.GetLabel(mBtnReturn, "Label");
        lblReturnText.text = "[ffff00]返回";
        lblReturnText.MakePixelPerfect();

        mBtnWash = UnityHelper.GetButton(transform, "Background/Canvas/BtnWash");
        mBtnWash.onClick.Add(new EventDelegate(OnClickWash));
        UILabel lblBtnWash = UnityHelper.GetLabel(mBtnWash, "Label");
        lblBtnWash.text = "[ffff00]洗練";
        lblBtnWash.MakePixelPerfect();

        mBtnSkill = UnityHelper.GetButton(transform, "Background/Canvas/BtnSkill");
        mBtnSkill.onClick.Add(new EventDelegate(OnClickSkill));
        UILabel lblBtnSkill = UnityHelper.GetLabel(mBtnSkill, "Label");
        lblBtnSkill.text = "[ffff00]確認替換";
        lblBtnSkill.MakePixelPerfect();

        mGrid = UnityHelper.Get<UIGrid>(transform, "Background/Canvas/SkillRandom/Random");

        mGame = new List<LuxuryDrawItemRenderer>();

        mBox = UnityHelper.Get<Transform>(transform, "Box");
        mBox.gameObject.SetActive(false);

        Transform bgTran = UnityHelper.Get<Transform>(transform, "Background/Canvas/Skill/Bg");
        GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(itemPrefab) as GameObject;
        item.transform.parent = bgTran.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(-187, 13.5f);
        mItemRenderer = item.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(bgTran, "Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        UILabel lblTitleLabel = UnityHelper.GetLabel(bgTran, "Tittle/Label");
        lblTitleLabel.text = "[ffff00]當前覺醒技能";
        lblTitleLabel.MakePixelPerfect();

        mGold = UnityHelper.GetSprite(mBtnWash, "Sprite/Gold");
        mLblGold = UnityHelper.GetLabel(mGold, "Label");
        mLblGold.text = string.Empty;
        mLblGold.MakePixelPerfect();

        mItemPrice = UnityHelper.GetSprite(mBtnWash, "Sprite/Item");
        mLblItemPrice = UnityHelper.GetLabel(mItemPrice, "Label");
        mLblItemPrice.text = string.Empty;
        mLblItemPrice.MakePixelPerfect();
        base.Start();
    }

    private void OnClickReturn()
    {
        this.gameObject.SetActive(false);
    }

    private void OnClickWash()
    {
        // The current skill record is the event payload for both the wash and confirm buttons.
        onTrigger(AwakeEventType.ON_CLICK_AWAKEN_SKILL_WASH, mData);
    }

    private void OnClickSkill()
    {
        onTrigger(AwakeEventType.ON_CLICK_CHANGE_AWAKEN_SKILL, mData);
    }

    public void OnSkillResult(object data)
    {
        mTime = mGame.Count;
        mPlayNum = 3;

        AwakenSkillVO vo = (AwakenSkillVO)data;
        for (int i = 0; i < mGame.Count; i++)
        {
            ResourceValue rv = (ResourceValue)mGame[i].Data;
            // A tid of 1 marks a cell as not highlighted, and 0 marks the single highlighted cell.
            rv.tid = 1;
            mGame[i].Data = rv;

            if (rv.id == vo.id)
            {
                mAwardIndex = i;
            }
        }

        // The grid index becomes a lap step. Indexes 0 to 4 stay as they are, and higher ones map
        // to count - index + 4. With 10 cells, index 8 becomes step 6. The mapping is its own
        // inverse, so OnPlay turns step 6 back into cell 8.
        if (mAwardIndex >= 5)
        {
            mAwardIndex = mGame.Count - mAwardIndex + 4;
        }
        // Starts the first and fastest lap at one step every 0.04 seconds.
        UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.04f, -1);
    }

    private void OnPlay()
    {
        // The Box object stays visible during the chase and is hidden again in OnCreateAward.
        mBox.gameObject.SetActive(true);
        mTime--;
        for (int i = 0; i < mGame.Count; i++)
        {
            ResourceValue rv = (ResourceValue)mGame[i].Data;
            rv.tid = 1;
            mGame[i].Data = rv;
        }

        // Converts the countdown into a rising step. The first tick, with mTime at count - 1,
        // gives step 0. With 10 cells the path visits cells 0 to 4 and then 9 down to 5.
        int index = mGame.Count - mTime - 1;
        if (index >= 5)
        {
            index = mGame.Count - index + 4;
        }
        // On the final lap every tick removes the timer. It re-adds the timer at 0.25 seconds
        // while the result step is still ahead, or highlights the result cell and schedules
        // OnCreateAward 0.6 seconds later.
        if (mPlayNum == 1)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
            if (mAwardIndex > mGame.Count - mTime - 1)
            {
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.25f, -1);
            }
            else
            {
                ResourceValue rv = (ResourceValue)mGame[index].Data;
                rv.tid = 0;
                mGame[index].Data = rv;
                UIDelayCall.Begin(gameObject, 0.6f, new EventDelegate.Callback(OnCreateAward));
            }
        }
        ResourceValue rv1 = (ResourceValue)mGame[index].Data;
        rv1.tid = 0;
        mGame[index].Data = rv1;
        // When a lap ends, the next lap is started slower: the second at 0.06 seconds per step and
        // the third at 0.2 seconds.
        if (mTime <= 0)
        {
            mPlayNum--;
            UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
            if (mPlayNum == 2)
            {
                mTime = mGame.Count;
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.06f, -1);
            }
            if (mPlayNum == 1)
            {
                mTime = mGame.Count;
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.2f, -1);
            }
        }
    }

    private void OnCreateAward()
    {
        LabelAlert.Show("洗練完成");
        mBox.gameObject.SetActive(false);
        // Confirm becomes available only after the chase has ended.
        mBtnSkill.isEnabled = true;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO vo = (AwakenSkillVO)mData;

            // Old candidate cells are destroyed before the grid is rebuilt, so repeated data
            // changes do not pile up cells.
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            // The candidate list comes from the random config keyed by the slot's place.
            // awaken_spend holds entries separated by '|', and the first comma field of each entry
            // is a skill id.
            XmlHeroAwakenSkillrandom skillRandom = XmlModel.Get<XmlHeroAwakenSkillrandom>(vo.place);
            string[] skills = skillRandom.awaken_spend.Split('|');

            int n = 0;
            for (int i = 0; i < skills.Length; i++)
            {
                string[] str = skills[i].Split(',');
                GameObject itemPrefab = AssetManager.LoadAtModule("LuxuryDrawItemRenderer", "LuxuryDraw");
                GameObject item = Instantiate(itemPrefab) as GameObject;
                item.transform.parent = mGrid.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                LuxuryDrawItemRenderer itemRenderer = item.GetComponent<LuxuryDrawItemRenderer>();
                ResourceValue rv = new ResourceValue();
                rv.id = int.Parse(str[0]);
                rv.ctype = "awaken_skill";
                // Only the candidate equal to the pending wash result starts highlighted. n counts
                // such matches, so confirm is enabled only when a wash result is present in the
                // list.
                rv.tid = vo.wash == rv.id ? 0 : 1;
                n += vo.wash == rv.id ? 1 : 0;
                itemRenderer.Data = rv;
                mGame.Add(itemRenderer);
            }

            mGrid.repositionNow = true;

            mItemRenderer.Data = vo;
            XmlHeroAwakenSkill skill = XmlModel.Get<XmlHeroAwakenSkill>(vo.id);
            mLblDesc.text = ColorConfig.GetColorStr(skill.quality) + skill.awaken_skill_info;
            mLblDesc.MakePixelPerfect();

            // clear_awaken_spend holds cost entries separated by '|' with fields split on ':'.
            // Field 1 is the resource id and field 2 is the amount. 99901 shows the silver coin
            // sprite, 99902 shows the gold sprite, and any other id uses the item's head icon from
            // the item config.
            string[] temp = skillRandom.clear_awaken_spend.Split('|');
            for (int i = 0; i < temp.Length; i++)
            {
                string[] inStr = temp[i].Split(':');
                int num = int.Parse(inStr[1]);
                if (num == 99901)
                {
                    mGold.spriteName = "coin_silver";
                    mLblGold.text = inStr[2];
                }
                else if (num == 99902)
                {
                    mGold.spriteName = "gold";
                    mLblGold.text = inStr[2];
                }
                else
                {
                    mItemPrice.spriteName = XmlModel.Get<XmlItemDirect>(num).head_icon;
                    mLblItemPrice.text = inStr[2];
                }
            }
            mLblGold.MakePixelPerfect();
            mLblItemPrice.MakePixelPerfect();
            // With more than one cost entry, the currency icon moves further left to -75 to make
            // room for the item price. Otherwise it sits at -25.
            if (temp.Length > 1)
            {
                mGold.transform.localPosition = new Vector3(-75, 0);
            }
            else
            {
                mGold.transform.localPosition = new Vector3(-25, 0);
            }
            mBtnSkill.isEnabled = false;
            if (n > 0)
            {
                mBtnSkill.isEnabled = true;
            }

        }
    }
}
