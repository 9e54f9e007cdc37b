/*
 * Renders one reward row: a label from od and up to three goods icons parsed from ow. Start builds
 * a hidden pool of three GoodsItemRenderer instances under the From node. CommitData returns all
 * of them to From, moves the ones it needs into the grid with their data, shows them, and asks the
 * grid to reposition.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIBBRewardItemRenderer : UIItemRenderer
{
    UILabel mLabel;

    UIGrid mRewardGrid;
    Transform mFrom;
    ArrayList mArray;
    protected override void Start()
    {
        mFrom = UnityHelper.Get<Transform>(this.transform, "From");
        mLabel = UnityHelper.GetLabel(this.mFrom, "Label");
        mRewardGrid = UnityHelper.Get<UIGrid>(this.mFrom, "Grid");
        // The pool is built only once, even if Start runs again.
        if (mArray == null)
        {
            mArray = new ArrayList();
            GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int i = 0; i < 3; i++)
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
            BoardsRewardInfoValue data = mData as BoardsRewardInfoValue;
            mLabel.text = data.od;
            // Hidden icons are parented back under From so that unused ones stay out of the grid's
            // layout.
            for (int i = 0; i < mArray.Count; i++)
            {
                (mArray[i] as GameObject).SetActive(false);
                (mArray[i] as GameObject).transform.parent = mFrom;
            }
            // Entries are separated by ':', and each entry has the form "bid,id,num". For example,
            // "1,1001,5:9,2,100" gives two icons. Entries past the third are ignored, and a
            // non-numeric part throws FormatException.
            string[] giveArr = data.ow.Split(':');
            for (int i = 0; i < giveArr.Length; i++)
            {
                if (i >= mArray.Count)
                {
                    break;
                }
                string[] rewurd = giveArr[i].Split(',');
                ResourceValue res = new ResourceValue();
                res.bid = int.Parse(rewurd[0]);
                res.id = int.Parse(rewurd[1]);
                res.num = int.Parse(rewurd[2]);
                //Type
                switch (res.bid)
                {
                    // Maps bid to a ctype string. A bid outside 1 to 12 leaves ctype unset.
                    case 1: res.ctype = "item"; break;//道具
                    case 2: res.ctype = "item_freagment"; break;//道具碎片
                    case 3: res.ctype = "treasure"; break;//神兵
                    case 4: res.ctype = "treasure_freagment"; break;//神兵碎片
                    case 5: res.ctype = "dress"; break;//坐骑
                    case 6: res.ctype = "item_consume"; break;//消费品
                    case 7: res.ctype = "hero"; break;//武将
                    case 8: res.ctype = "hero_fragment"; break;//武将碎片
                    case 9: res.ctype = "resource"; break;//财富
                    case 10: res.ctype = "star_gift"; break;//扫荡券
                    case 11: res.ctype = "box"; break;//宝箱孵化需要的宝箱钥匙 
                    case 12: res.ctype = "genuine_energy"; break;//真气
                }
                GameObject gob = mArray[i] as GameObject;
                gob.transform.parent = this.mRewardGrid.transform;
                UIGoodsItemRenderer item = gob.GetComponent<UIGoodsItemRenderer>();
                item.Data = res.ToValue();
                gob.SetActive(true);
            }
            this.mRewardGrid.repositionNow = true;
        }
    }

}
