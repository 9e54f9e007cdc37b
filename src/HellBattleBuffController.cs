/*
 * Shows the previous day's star total and percentage bonus, plus four items that each carry that
 * same bonus. Start finds and positions the canvas, grid and labels and clears the labels.
 * CommitData reads a HellBattleLastProperty from mData, fills the labels and rebuilds the four
 * items. A click on an item returns through OnClickBuff, which sends the item's type to
 * HellBattleModel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
/************************************************************************
 * FileName:        HellBattleBuffController.cs
 * ClassName:       HellBattleBuffController,
 *                  
 * Description:     地狱试炼临时属性加成控制类
 *                 
 ***********************************************************************/
public class HellBattleBuffController : UIScriptBehaviour
{
    /// <summary>
    /// 临时属性Grid
    /// </summary>
    private UIGrid mGrid;
    /// <summary>
    /// 临时属性容器
    /// </summary>
    private List<GameObject> mGameObj;
    /// <summary>
    /// 昨日获得的总星数
    /// </summary>
    private UILabel mLblDesc;
    /// <summary>
    /// 昨日获得的BUFF加成
    /// </summary>
    private UILabel mLblBuff;
    /// <summary>
    /// 延迟加载
    /// </summary>
    protected override void Start()
    {
        UISprite canvas = UnityHelper.GetSprite(transform, "Canvas");
        // The y value works out to (-0)/2 - 130 - 10 = -140.
        canvas.transform.localPosition = new Vector3(0, (-0) / 2 - 130 - 10); //配合Loading界面的LOGO

        this.mGameObj = new List<GameObject>();
        this.mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        // Uses the canvas position set above, so the grid sits under the canvas' bottom edge: with
        // canvas y -140 and height 200, y = -140 - 200 - 25 - 160 = -525.
        mGrid.transform.localPosition = new Vector3(0, (canvas.transform.localPosition.y - canvas.height - 25 - 160));

        this.mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        this.mLblDesc.text = string.Empty;
        this.mLblBuff = UnityHelper.GetLabel(transform, "Canvas/LabelBuff");
        this.mLblBuff.text = string.Empty;

        base.Start();
    }
    /// <summary>
    /// 数据刷新
    /// </summary>
    protected override void CommitData()
    {
        // mData must be a HellBattleLastProperty; any other type throws InvalidCastException.
        HellBattleLastProperty property = (HellBattleLastProperty)mData;
        this.mLblDesc.text = "您昨日勇闖大牢的得星數為：" + property.total_star;
        this.mLblDesc.MakePixelPerfect();
        this.mLblBuff.text = "[f8e406]獲得臨時屬性加成為：\n[01fd30]" + property.add_percent + "%";
        this.mLblBuff.MakePixelPerfect();

        //属性
        for (int i = 0; i < mGameObj.Count; i++)
        {
            // Items from an earlier CommitData are destroyed first, so repeated data updates do
            // not stack rows.
            GameObject.Destroy(mGameObj[i].gameObject);
        }
        mGameObj.Clear();
        // The index i (0 to 3) becomes the item's type, which HellBattleBuffItemRenderer maps to a
        // config id.
        for (int i = 0; i < 4; i++)
        {
            GameObject prefab = AssetManager.LoadAtModule("HellBattleBuffItemRenderer", "HellBattle");
            GameObject go = Instantiate(prefab) as GameObject;
            // The items are parented to the grid so that repositionNow below lays them out.
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            HellBattleBuffItemRenderer item = go.GetComponent<HellBattleBuffItemRenderer>();
            //根据i来控制属性
            HellBattleProperty data = new HellBattleProperty();
            data.type = i;
            // Every item shows the same add_percent; only the type differs.
            data.value = property.add_percent;
            item.Data = data;
            item.eventHandler = new TypeEventHandler(OnClickBuff);
            mGameObj.Add(go);
        }

        mGrid.repositionNow = true;
    }
    private void OnClickBuff(string type, System.Object data)
    {
        // Events with any other tag are ignored.
        if (type == HellBattleBuffItemRenderer.ClickBuff)
        {
            HellBattleProperty property = (HellBattleProperty)data;
            ASObject sendata = new ASObject();
            // Item types are 0-based but type_id is sent 1-based: type 0 sends 1, and type 3 sends
            // 4.
            sendata["type_id"] = property.type+1;
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            model.DoChooseYesterdayAttRequest(sendata);
        }
    }

}
