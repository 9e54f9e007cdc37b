/*
 * Drives a four-tab bar for the festival screen on top of SevenDayTabCanvas. Every toggle's
 * onChange calls OnChange, which reports the selected tab through onTrigger as an ON_CHANGE_TAB
 * code. OnSetTab selects the award tab from code and sets tabFlag so that one award change is not
 * reported back. CommitData reskins all tab sprites with the template's suffix and fills the tab
 * labels. The Day1 label comes from the XmlSevenA row for trueDay, and the other labels are fixed
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

public class FestivalActivityTabCanvas : SevenDayTabCanvas
{
    private UIToggle mTabAward;
    private UIToggle mTabDay1;
    private UIToggle mTabDay2;
    /// <summary>
    /// Each tab's value is read in OnChange; the four toggles are expected to act as one group.
    /// </summary>
    private UIToggle mTabHalf;

    /// <summary>
    /// Parallel lists in the order award, day1, day2, half. CommitData applies the same sprite to
    /// every entry, so order only matters for keeping the two lists paired.
    /// </summary>
    private List<UISprite> mNormalImg;
    private List<UISprite> mSelectImg;

    /// <summary>
    /// 1 means the next award-tab change came from OnSetTab and must not be reported; OnChange
    /// resets it to 0.
    /// </summary>
    private int tabFlag;

    protected override void Start()
    {
        mTabAward = UnityHelper.Get<UIToggle>(this.transform,
                                              "TabAward");
        EventDelegate.Add(mTabAward.onChange,
                          OnChange);

        mTabDay1 = UnityHelper.Get<UIToggle>(this.transform,
                                             "TabDay1");
        EventDelegate.Add(mTabDay1.onChange,
                          OnChange);

        mTabDay2 = UnityHelper.Get<UIToggle>(this.transform,
                                             "TabDay2");
        EventDelegate.Add(mTabDay2.onChange,
                          OnChange);

        mTabHalf = UnityHelper.Get<UIToggle>(this.transform,
                                             "TabHalf");
        EventDelegate.Add(mTabHalf.onChange,
                          OnChange);

        mNormalImg = new List<UISprite>();
        mSelectImg = new List<UISprite>();

        UISprite Normal1 = UnityHelper.GetSprite(mTabAward, "SpriteNormal");
        mNormalImg.Add(Normal1);

        UISprite Select1 = UnityHelper.GetSprite(mTabAward, "SpriteSelect");
        mSelectImg.Add(Select1);

        UISprite Normal2 = UnityHelper.GetSprite(mTabDay1, "SpriteNormal");
        mNormalImg.Add(Normal2);

        UISprite Select2 = UnityHelper.GetSprite(mTabDay1, "SpriteSelect");
        mSelectImg.Add(Select2);

        UISprite Normal3 = UnityHelper.GetSprite(mTabDay2, "SpriteNormal");
        mNormalImg.Add(Normal3);

        UISprite Select3 = UnityHelper.GetSprite(mTabDay2, "SpriteSelect");
        mSelectImg.Add(Select3);

        UISprite Normal4 = UnityHelper.GetSprite(mTabHalf, "SpriteNormal");
        mNormalImg.Add(Normal4);

        UISprite Select4 = UnityHelper.GetSprite(mTabHalf, "SpriteSelect");
        mSelectImg.Add(Select4);

        // Runs after all toggles and sprites are found, so later CommitData calls have them.
        base.Start();
    }

    /// <summary>
    /// Sets tabFlag before changing the toggles, so that if OnChange runs for the award tab it
    /// clears the flag instead of firing ON_CHANGE_TAB.
    /// </summary>
    public void OnSetTab()
    {
        tabFlag = 1;
        mTabAward.value = true;
        mTabDay1.value = false;
        mTabDay2.value = false;
        mTabHalf.value = false;
    }

    /// <summary>
    /// Runs for every toggle change, including the toggle turning off, so it checks each tab's
    /// current value rather than which toggle fired.
    /// </summary>
    private void OnChange()
    {
        // When tabFlag is 1, the award event is swallowed once; later user clicks on the award tab
        // send code 1.
        if (mTabAward.value)
        {
            if (tabFlag == 0)
            {
                onTrigger(FestivalActivityEventType.ON_CHANGE_TAB, 1);
            }
            else
            {
                tabFlag = 0;
            }
        }
        // Codes sent: award 1, half 2, day1 3, day2 4. They do not follow the on-screen order.
        if (mTabDay1.value)
        {
            onTrigger(FestivalActivityEventType.ON_CHANGE_TAB, 3);
        }
        if (mTabDay2.value)
        {
            onTrigger(FestivalActivityEventType.ON_CHANGE_TAB, 4);
        }
        if (mTabHalf.value)
        {
            onTrigger(FestivalActivityEventType.ON_CHANGE_TAB, 2);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FestivalActivityInfoVO newInfoVo = (FestivalActivityInfoVO)mData;
            // trueDay keys the XmlSevenA row; if there is no row, the Split below throws.
            XmlSeven _xml = XmlModel.Get<XmlSevenA>(newInfoVo.trueDay); 
            // Same suffix rule as the shop item renderer: A1 gives "", A2 gives "_ny", A3 gives
            // "_mc", and unknown ids give "".
            string sign = string.Empty;
            if (newInfoVo.templeId == FestivalActivityEventType.XY_SEVEN_A1)
            {
                sign = string.Empty;
            }
            if (newInfoVo.templeId == FestivalActivityEventType.XY_SEVEN_A2)
            {
                sign = "_ny";
            }
            if (newInfoVo.templeId == FestivalActivityEventType.XY_SEVEN_A3)
            {
                sign = "_mc";
            }
            GameObject atlasGo = AssetManager.LoadAtModule("SevenDay",
                                                           "FestivalActivity");
            UIAtlas atlas = atlasGo.GetComponent<UIAtlas>() as UIAtlas;
            for (int i = 0; i < mNormalImg.Count; ++i)
            {
                mNormalImg[i].atlas = atlas;
                mNormalImg[i].spriteName = "tab_normal" + sign;
            }
            for (int i = 0; i < mSelectImg.Count; ++i)
            {
                mSelectImg[i].atlas = atlas;
                mSelectImg[i].spriteName = "tab_select" + sign;
            }

            // misstion_name is a comma-separated list; only the first entry is used. A value with
            // no comma still gives name[0], the whole string.
            string[] name = _xml.misstion_name.Split(',');

            // The mLbl* labels and their Select twins come from the base class; each tab shows the
            // same text in both its normal and selected state.
            mLblTabAward.text = "每日福利";
            mLblTabAward.MakePixelPerfect();
            mLblTabAwardSelect.text = mLblTabAward.text;
            mLblTabAwardSelect.MakePixelPerfect();

            mLblTabHalf.text = "半價搶購";
            mLblTabHalf.MakePixelPerfect();
            mLblTabHalfSelect.text = mLblTabHalf.text;
            mLblTabHalfSelect.MakePixelPerfect();

            mLblTabDay1.text = name[0];
            mLblTabDay1Select.text = mLblTabDay1.text;

            mLblTabDay2.text = "節日商店";
            mLblTabDay2.MakePixelPerfect();
            mLblTabDay2Select.text = mLblTabDay2.text;
            mLblTabDay2Select.MakePixelPerfect();
        }
    }
}
