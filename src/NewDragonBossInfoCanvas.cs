/*
 * Displays NewDragonBossInfoData: attack counts, a fixed recovery note and a list of bosses. An
 * add button asks the parent to buy one more attack. Setting data shows the content through
 * CommitData, and the controller hides it through SetVistable.
 */
using UnityEngine;

public class NewDragonBossInfoCanvas : UIScriptBehaviour
{

    private Transform mDragonNot;
    private UILabel mLblNum;
    private UILabel mLblDesc;
    private UIButton mBtnAdd;
    private UIPanel mPanel;
    private UIListContent mList;
    private ListCollection mListCollection;

    protected override void Start()
    {
        mDragonNot = UnityHelper.Get<Transform>(transform, "Border/DragonNot");
        
        mLblNum = UnityHelper.GetLabel(transform, "Border/DragonNot/LabelNum");
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "Border/DragonNot/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mPanel = UnityHelper.Get<UIPanel>(transform, "DragonBoss");
        Vector4 vect = mPanel.baseClipRegion;
        // The clip height fills the screen minus 330 units, and y is set to half of it negated.
        // With RealHeight 960, w = 630 and y = -315, so the region extends downward from the panel
        // origin.
        vect.w = Config.RealHeight - 120 - 50 - 160;
        vect.y = -vect.w / 2;

        mPanel.baseClipRegion = vect;

        mList = mPanel.GetComponentInChildren<UIListContent>();
        mList.ItemRenderer = AssetManager.LoadAtModule("NewDragonBossBattleItemRenderer", "NewDragonBossBattle");

        mBtnAdd = UnityHelper.GetButton(mLblNum, "BtnAdd");
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);

        mListCollection = new ListCollection();

        base.Start();
    }

    private void OnClickAdd()
    {
        // The first list entry's draid becomes boss_id for the controller's price lookup, so mData
        // must be set and listvo must not be empty.
        NewDragonBossInfoData vo = (NewDragonBossInfoData)mData;
        DragonBossBattleVO value = new DragonBossBattleVO();
        value.boss_id = vo.listvo[0].draid;
        value.bnum = vo.bnum;
        onTrigger(NewDragonBossBattlEventType.CLICK_ADD, value);
    }

    /// <summary>
    /// Shows or hides the list panel and the count block together; the controller calls it by name
    /// with false, and CommitData calls it with true.
    /// </summary>
    public void SetVistable(bool active = false)
    {
        mPanel.gameObject.SetActive(active);
        mDragonNot.gameObject.SetActive(active);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            SetVistable(true);
            NewDragonBossInfoData vo = (NewDragonBossInfoData)mData;
            // Shows remaining attacks (cnum) out of the maximum (mnum).
            mLblNum.text = "[FFF600]我的攻打次數：[18FF00]" + vo.cnum + "/" + vo.mnum;
            mLblNum.MakePixelPerfect();
            mLblDesc.text = "每天 00:00 恢復[18FF00]5次挑戰次數";
            mLblDesc.MakePixelPerfect();
            
            // The collection is emptied and refilled on every data set, then assigned to the list
            // again.
            mListCollection.Clear();
            for (int i = 0; i < vo.listvo.Count; i++)
            {
                mListCollection.Add(vo.listvo[i]);
            }
           
            mList.DataProvider = mListCollection;
        }
    }

}
