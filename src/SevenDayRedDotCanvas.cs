/*
 * Shows red dots on the seven day buttons and the four tabs from a SevenDayRedVO. Every commit
 * hides all dots first. It then lights one day button for each entry in info and, for the entry
 * whose day equals the VO's day, lights the tabs named by its red codes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SevenDayRedDotCanvas : UIScriptBehaviour
{
    protected List<UISprite> mBtnRed;
    protected UISprite mTabAwardRed;
    protected UISprite mTabDay1Red;
    protected UISprite mTabDay2Red;
    protected UISprite mTabHalfRed;

    protected override void Start()
    {
        mBtnRed = new List<UISprite>();
        for (int i = 0; i < 7; i++)
        {
            // Paths start at DayCanvas and Tab because the controller attaches this script to the
            // screen's root object.
            mBtnRed.Add(UnityHelper.GetSprite(transform, "DayCanvas/Day/BtnDay" + (i + 1) + "/Sprite"));
        }
        mTabAwardRed = UnityHelper.Get<UISprite>(transform, "Tab/TabAward/Sprite");
        mTabDay1Red = UnityHelper.Get<UISprite>(transform, "Tab/TabDay1/Sprite");
        mTabDay2Red = UnityHelper.Get<UISprite>(transform, "Tab/TabDay2/Sprite");
        mTabHalfRed = UnityHelper.Get<UISprite>(transform, "Tab/TabHalf/Sprite");

        OnInit();

        base.Start();
    }

    /// <summary>
    /// Hides every dot; CommitData calls it first so dots from an earlier commit do not linger.
    /// </summary>
    protected void OnInit()
    {
        for (int i=0;i<mBtnRed.Count;i++)
        {
            mBtnRed[i].gameObject.SetActive(false);
        }

        mTabAwardRed.gameObject.SetActive(false);
        mTabDay1Red.gameObject.SetActive(false);
        mTabDay2Red.gameObject.SetActive(false);
        mTabHalfRed.gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            OnInit();
            SevenDayRedVO redVO = (SevenDayRedVO)mData;
            for (int i = 0; i < redVO.info.Count; i++)
            {
                for (int j = 0; j < mBtnRed.Count; j++)
                {
                    // Entry days 1 to 7 map to buttons 0 to 6; any other day value lights no
                    // button.
                    if(redVO.info[i].day == j + 1)
                    {
                        mBtnRed[j].gameObject.SetActive(true);
                    }
                }

                // Red codes 1 to 4 map to the award, first day, second day and half-price tabs,
                // and other codes are ignored. E.g. an entry for day 2 with red [1, 4] and VO day
                // 2 lights BtnDay2, TabAward and TabHalf.
                if (redVO.info[i].day == redVO.day)
                {
                    for (int k = 0; k < redVO.info[i].red.Count; k++)
                    {
                        if (redVO.info[i].red[k] == 1)
                        {
                            mTabAwardRed.gameObject.SetActive(true);
                        }

                        if (redVO.info[i].red[k] == 2)
                        {
                            mTabDay1Red.gameObject.SetActive(true);
                        }

                        if (redVO.info[i].red[k] == 3)
                        {
                            mTabDay2Red.gameObject.SetActive(true);
                        }

                        if (redVO.info[i].red[k] == 4)
                        {
                            mTabHalfRed.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
