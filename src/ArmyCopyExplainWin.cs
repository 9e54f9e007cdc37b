/*
 * Builds a popup that explains a family dungeon: a fixed rules text, plus one hero row per army
 * listed in the dungeon record. Rows come from the record's comma-separated army_show field and
 * are numbered 1, 2, 3… in that order. Each new data set destroys the rows from the previous one
 * before building new ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyCopyExplainWin : UIItemRenderer
{
    private UILabel mInfoLabel;
    private UIGrid mlistContent;
    private UIButton mCloseBtn;
    private List<GameObject> mObjects;
    protected override void Start ()
    {
        mCloseBtn = UnityHelper.GetButton(transform , "CloseBtn");
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
        // The rules text is fixed and set once here. CommitData only rebuilds the hero rows.
        mInfoLabel.text = "1.家族副本所有對戰部隊勝利後都會保持戰後的血量狀態繼續迎戰下一場戰鬥。\n\n2.每個家族副本共設定6個部隊，玩家需要戰勝全部部隊才可獲得勝利。\n\n3.每次挑戰家族副本，每位玩家隊員最多勝利4場戰鬥後，將會無法繼續迎戰";
        mlistContent = UnityHelper.Get<UIGrid>(transform, "ScrollView/UIGrid");
        mObjects = new List<GameObject>();
        base.Start();
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }
    protected override void CommitData()
    {
        if(mData != null)
        {
            // This clears the previous rows so that showing a second dungeon replaces the list and
            // does not add to it.
            for(int i=0;i<mObjects.Count;i++)
            {
                Object.Destroy(mObjects[i].gameObject);
            }
            mObjects.Clear();

            GameObject obj = AssetManager.LoadAtModule("ExplainHeroItemRenderer", "ArmyGroup");
            XmlBpDungeon bp = mData as XmlBpDungeon;
            // Each entry must be an integer, or int.Parse throws. For example, "101,205,330" gives
            // three rows: hero 101 with troops_num 1, hero 205 with 2, and hero 330 with 3.
            string[] strs = bp.army_show.Split(',');
            for (int i = 0; i < strs.Length; i++)
            {
                ExplainHeroValue value = new ExplainHeroValue();
                value.hero_id = int.Parse(strs[i]);
                value.troops_num = i + 1;
                GameObject go = Object.Instantiate(obj) as GameObject;
                // The scale and position are reset after re-parenting so that the grid, not the
                // prefab, decides where each row sits.
                go.transform.parent = mlistContent.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                UIExplainHeroItemRenderer item = go.GetComponent<UIExplainHeroItemRenderer>();
                item.Data = value;
                mObjects.Add(go);
            }
            // This asks the grid to lay out the new children.
            mlistContent.repositionNow = true;
        }
    }

    void OnClose()
    {
        gameObject.SetActive(false);
    }
}
