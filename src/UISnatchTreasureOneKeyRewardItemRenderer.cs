/*
 * Renders one result line of a one-key snatch run: the attempt index, the fragment gained or none,
 * silver, experience, a fixed endurance cost and the first reward item. Start builds the goods
 * renderer under reward before calling base.Start.
 */
using UnityEngine;

public class UISnatchTreasureOneKeyRewardItemRenderer : UIItemRenderer
{
    //labelIndex:UILabel,labelFrag:UILabel,labelSilver:UILabel,labelExp:UILabel,
    public UILabel labelIndex;
    public UILabel labelFrag;
    public UILabel labelSilver;
    public UILabel labelExp;
    //labelEndurance;UILabel
    public UILabel labelEndurance;
    //reward:GameObject
    public GameObject reward;
    //mGoods:UIGoodsItemRenderer
    private UIGoodsItemRenderer mGoods;

    protected override void Start()
    {
        InitView();

        base.Start();
    }

    private void InitView()
    {
        GameObject GoodsItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");

        var tempObject = Instantiate(GoodsItemRenderer) as GameObject;

        tempObject.transform.parent = reward.transform;

        tempObject.transform.localScale = Vector3.one;

        tempObject.transform.localPosition = Vector3.one;

        // The goods renderer component is looked up in the children of the new prefab instance.
        mGoods = tempObject.GetComponentInChildren<UIGoodsItemRenderer>();
    }

    protected override void CommitData()
    {
        SnatchTreasureOneKeyRewardItemValue tempData = (SnatchTreasureOneKeyRewardItemValue)mData;
        // A fragmentid above 0 names the fragment in its quality colour; 0 or below shows the
        // no-fragment text.
        if (tempData.fragmentid > 0)
        {
            XmlItemTreasureFragment tempFrag = XmlModel.Get<XmlItemTreasureFragment>(tempData.fragmentid);
            labelFrag.alignment = NGUIText.Alignment.Center;
            labelFrag.text =ColorConfig.QulityStr[tempFrag.quality] +"獲得碎片： " + tempFrag.name+"[-]";
        }
        else
        {
            labelFrag.alignment = NGUIText.Alignment.Center;
            labelFrag.text = "很遺憾，沒有獲得碎片";
        }
        labelIndex.text = "第 " + tempData.index + " 次";
        // Endurance is always shown as -2, not read from the data.
        labelEndurance.text = "-2";
        labelExp.text = "+" + tempData.getexp;
        labelSilver.text = "+" + tempData.silver;
        // Only the first reward entry is shown.
        if (tempData.reward_info!=null && tempData.reward_info.Length > 0)
        {
            mGoods.Data = tempData.reward_info[0].ToValue();
        }
    }

    private string GetRewardString(ResourceValue reward)
    {
        string  tempString = string.Empty;
        tempString = mGoods.GoodName.text+ "x" + reward.num;
        return tempString;
    }
}
