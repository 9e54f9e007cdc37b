/*
 * Builds a team for a grab. CommitData lists family members by battle_num, largest first, clears
 * the slots under mTeamList and puts GrabPearlModel.mine in slot 0. "Selected_teammate" events
 * fill the first empty slot, up to three people counting the player, or clear the slot whose
 * user_id matches. mDataNum tracks the filled slots. OnPlay requires every slot filled and sends
 * the user_ids joined by "|" as "fight_ids" in a "Go_play" event. OnReturn clears all selected
 * flags and hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabTeamWin : UIItemRenderer
{
    private UILabel mInfoLabel;
    private UIListContent mMemberList;
    //布阵队伍
    private UIGrid mTeamList;
    private UILabel mPlayInfoLabel;
    private UIButton mPlayBtn;

    private List<UIPlayCanvasItemRenderer> mDataList;
    //返回按钮
    private UIButton mReturnBtn;

    //记录选择的虚拟人数量
    private int mDataNum = 0;
    protected override void Start()
    {
        //因为和副本的布阵要一至所以临时在这里修改背景
        UITexture Background = UnityHelper.Get<UITexture>(transform, "Background");
        Background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mInfoLabel = UnityHelper.GetLabel(transform, "Top/InfoLabel");
        mInfoLabel.text = "進行龍珠搶奪必須組成3人隊伍前往.\n請從你的家族成員中選擇本次搶奪的隊員：";
        mMemberList = UnityHelper.Get<UIListContent>(transform, "Top/TopCanvas/ScrollView/ListContent");
        mMemberList.ItemRenderer = AssetManager.LoadAtModule("GtMemberItemRenderer", "GrabPearl");
        mMemberList.eventHandler = EventHandler;
        mTeamList = UnityHelper.Get<UIGrid>(transform, "Bom/BomCanvas/ScrollView/PlayCanvas");
        mPlayInfoLabel = UnityHelper.GetLabel(transform, "Bom/PlayInfoLabel");
        mPlayInfoLabel.text = "玩家每天只可對同一家族成員召集1次.";
        mPlayBtn = UnityHelper.GetButton(transform, "Bom/PlayBtn");
        mReturnBtn = UnityHelper.GetButton(transform, "Top/ReturnBtn");
        //修改列表的大小
        UIPanel Panel = UnityHelper.Get<UIPanel>(transform, "Top/TopCanvas/ScrollView");
        Vector4 clipRegion = Panel.baseClipRegion;
        // The list height follows the screen: clip height is RealHeight - 536, centered at
        // -height/2 so its top stays at 0. RealHeight 1136 gives height 600, y -300 and a
        // background height of 634.
        clipRegion.w = Config.RealHeight - 536;
        clipRegion.y = -clipRegion.w / 2f;
        Panel.baseClipRegion = clipRegion;
        //修改表格背景
        UISprite TopCanvas = UnityHelper.GetSprite(transform, "Top/TopCanvas");
        TopCanvas.height = (int)clipRegion.w + 34;
        mDataList = new List<UIPlayCanvasItemRenderer>();
        List<Transform> child = mTeamList.GetChildList();
        for (int i = 0; i < child.Count; i++)
        {
            mDataList.Add(child[i].GetComponent<UIPlayCanvasItemRenderer>());
        }

        base.Start();

        EventDelegate.Add(mPlayBtn.onClick, OnPlay);
        EventDelegate.Add(mReturnBtn.onClick, OnReturn);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List<MyCrewInfoValue> member = mData as List<MyCrewInfoValue>;
            ListCollection list = new ListCollection(member);
            list.Sort(new MyMemberReverserClass());
            mMemberList.DataProvider = list;
            // Old slots are emptied before the slot list is rebuilt from the grid's current
            // children.
            for (int i = 0; i < mDataList.Count; i++)
            {
                mDataList[i].Data = null;
            }
            mDataNum = 0;
            mDataList = new List<UIPlayCanvasItemRenderer>();
            List<Transform> child = mTeamList.GetChildList();
            for (int i = 0; i < child.Count; i++)
            {
                mDataList.Add(child[i].GetComponent<UIPlayCanvasItemRenderer>());
            }
            //预留自己的位置
            mDataList[0].Data = GrabPearlModel.mine;
            mDataNum++;
        }
    }

    private void EventHandler(string type, object data)
    {
        switch (type)
        {
            //选择队友
            case "Selected_teammate":
                MyCrewInfoValue select = data as MyCrewInfoValue;
                for (int i = 0; i < mDataList.Count; i++)
                {
                    // A member already in a slot and still selected is ignored.
                    if (mDataList[i].Data == select && select.selected == 1)
                    {
                        return;
                    }
                }
                if (select.selected == 1)
                {
                    // When three slots are filled, the toggle is undone and the row redrawn
                    // through UpdateItem.
                    if (mDataNum >= 3)
                    {
                        LabelAlert.Show("最多隻能召集兩位隊員");
                        select.selected = 0;
                        mMemberList.DataProvider.UpdateItem(select);
                        return;
                    }
                    mDataList = new List<UIPlayCanvasItemRenderer>();
                    List<Transform> child = mTeamList.GetChildList();
                    for (int i = 0; i < child.Count; i++)
                    {
                        mDataList.Add(child[i].GetComponent<UIPlayCanvasItemRenderer>());
                    }

                    for (int i = 0; i < mDataList.Count; i++)
                    {
                        if(mDataList[i].Data == null)
                        {
                            mDataList[i].Data = select;
                            break;
                        }
                    }
                    mDataNum++;
                }
                else
                {
                    // Deselection matches by user_id rather than by reference.
                    for (int i = 0; i < mDataList.Count; i++)
                    {
                        MyCrewInfoValue temp = mDataList[i].Data as MyCrewInfoValue;
                        if (temp != null && temp.user_id == select.user_id)
                        {
                            mDataList[i].Data = null;
                            mDataNum--;
                            break;
                        }
                    }
                }
                break;
        }
    }

    private void OnPlay()
    {
        ASObject args = new ASObject();
        string id = string.Empty;
        // Slots are read in grid child order. Any empty slot aborts, and user ids 101, 205 and 307
        // become "101|205|307".
        List<Transform> child = mTeamList.GetChildList();
        for (int i = 0; i < child.Count; i++)
        {
            MyCrewInfoValue temp = child[i].GetComponent<UIPlayCanvasItemRenderer>().Data as MyCrewInfoValue;
            if (temp == null)
            {
                LabelAlert.Show("請組織好一個3人隊伍再開戰");
                return;
            }
            if (id != string.Empty)
            {
                id += "|";
            }
            id += temp.user_id;
        }
        args["fight_ids"] = id;
        eventHandler("Go_play", args);
    }

    private void OnReturn()
    {
        List<MyCrewInfoValue> list = mData as List<MyCrewInfoValue>;
        // Resets the selected flag on every member of mData so the next open starts unselected.
        for(int i = 0; i < list.Count; i++)
        {
            list[i].selected = 0;
        }
        this.gameObject.SetActive(false);
    }

    private class MyMemberReverserClass : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Higher battle_num sorts first, and ties return 0.
            if ((y as MyCrewInfoValue).battle_num > (x as MyCrewInfoValue).battle_num)
            {
                return 1;
            }
            else if ((y as MyCrewInfoValue).battle_num < (x as MyCrewInfoValue).battle_num)
            {
                return -1;
            }
            return 0;
        }
    }
}
