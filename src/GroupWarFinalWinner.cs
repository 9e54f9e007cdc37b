/*
 * Shows the winning family's emblem, name and roster, split into three scrolling sections.
 * CommitData sorts the roster by ftype and fills pooled renderers for each section. It then moves
 * the lower two sections down to fit the rows above them. The Party button asks the model for the
 * celebration and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;


public class GroupWarFinalWinner : UIScriptBehaviour
{
    private UIPatternItemRenderer mPattern;
    private GameObject mMaster;
    private GameObject mMember;
    private GameObject mHelper;
    private UILabel mFamilyName;
    private UIGrid mGrid1;
    private UIGrid mGrid2;
    private UIGrid mGrid3;

    /// <summary>
    /// Renderer pools, one per section; they only grow, and entries beyond the current roster are
    /// hidden.
    /// </summary>
    private List<UIGroupWarMemberHeroRender> mMasterList;
    private List<UIGroupWarMemberHeroRender> mMemberList;
    private List<UIGroupWarMemberHeroRender> mHelperList;

    private GameObject mRender;
    private GroupWarModel mModel;

    protected override void Start()
    {
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "PatternItemRenderer");
        mMaster = UnityHelper.GetObject(transform, "ScrollView/Master");
        mMember = UnityHelper.GetObject(transform, "ScrollView/Member");
        mHelper = UnityHelper.GetObject(transform, "ScrollView/Helper");
        mFamilyName = UnityHelper.GetLabel(transform, "Label");
        mGrid1 = UnityHelper.Get<UIGrid>(mMaster, "Grid");
        mGrid2 = UnityHelper.Get<UIGrid>(mMember, "Grid");
        mGrid3 = UnityHelper.Get<UIGrid>(mHelper, "Grid");

        mMasterList = new List<UIGroupWarMemberHeroRender>();
        mMemberList = new List<UIGroupWarMemberHeroRender>();
        mHelperList = new List<UIGroupWarMemberHeroRender>();

        mRender = AssetManager.LoadAtModule("GroupWarMemberHeroRender", "GroupWar");

        UIButton party = UnityHelper.GetButton(transform, "Party");
        EventDelegate.Add(party.onClick, OnClickParty);

        mModel = ModelManager.GetModel<GroupWarModel>();

        base.Start();
    }

    protected override void CommitData()
    {
        // Expects a GroupWarPartyValue; the pattern and family name go straight to the header.
        GroupWarPartyValue v = mData as GroupWarPartyValue;
        mPattern.Data = v.pattern;
        mFamilyName.text = v.family_name;

        List<GroupWarMemberHeroValue> masterList = new List<GroupWarMemberHeroValue>();
        List<GroupWarMemberHeroValue> memberList = new List<GroupWarMemberHeroValue>();
        List<GroupWarMemberHeroValue> helperList = new List<GroupWarMemberHeroValue>();
        // ftype 1 or 2 goes to the master section, 3 to members, and any other value to helpers.
        for (int i = 0; i < v.namelist.Length; ++i)
        {
            if (v.namelist[i].ftype == 1 || v.namelist[i].ftype == 2)
            {
                masterList.Add(v.namelist[i]);
            }
            else if (v.namelist[i].ftype == 3)
            {
                memberList.Add(v.namelist[i]);
            }
            else
            {
                helperList.Add(v.namelist[i]);
            }
        }

        // Renderers are added only when a section's roster is larger than any earlier one.
        for (int i = mMasterList.Count; i < masterList.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(mGrid1.gameObject, mRender);
            mMasterList.Add(go.GetComponent<UIGroupWarMemberHeroRender>());
        }

        for (int i = mMemberList.Count; i < memberList.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(mGrid2.gameObject, mRender);
            mMemberList.Add(go.GetComponent<UIGroupWarMemberHeroRender>());
        }

        for (int i = mHelperList.Count; i < helperList.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(mGrid3.gameObject, mRender);
            mHelperList.Add(go.GetComponent<UIGroupWarMemberHeroRender>());
        }

        for (int i = 0; i < mMasterList.Count; ++i)
        {
            if (i < masterList.Count)
            {
                mMasterList[i].Data = masterList[i];
                mMasterList[i].gameObject.SetActive(true);
            }
            else
            {
                mMasterList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < mMemberList.Count; ++i)
        {
            if (i < memberList.Count)
            {
                mMemberList[i].Data = memberList[i];
                mMemberList[i].gameObject.SetActive(true);
            }
            else
            {
                mMemberList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < mHelperList.Count; ++i)
        {
            if (i < helperList.Count)
            {
                mHelperList[i].Data = helperList[i];
                mHelperList[i].gameObject.SetActive(true);
            }
            else
            {
                mHelperList[i].gameObject.SetActive(false);
            }
        }

        // The grids are told to lay out again once every renderer's visibility is set.
        mGrid1.repositionNow = true;
        mGrid2.repositionNow = true;
        mGrid3.repositionNow = true;

        // Rows are count / 5 + 1 with integer division, so 3 entries give 1 row and exactly 5 give
        // 2. Each row takes 120 units, and a 55 unit gap separates members from helpers. Example:
        // 3 masters and 7 members give row1 1 and row2 2, placing members at y = -40 and helpers
        // at y = -40 - 55 - 240 = -335.
        int row1 = masterList.Count / 5 + 1;
        int row2 = memberList.Count / 5 + 1;
        Vector3 position1 = new Vector3(-238, 80 - 120 * row1, 0);
        Vector3 position2 = new Vector3(-238, position1.y - 55 - 120 * row2, 0);
        mMember.transform.localPosition = position1;
        mHelper.transform.localPosition = position2;
    }

    private void OnClickParty()
    {
        // Requests the celebration from the model, then closes this panel without waiting for a
        // reply.
        mModel.DoGetCelebration();
        Destroy(gameObject);
    }
}
