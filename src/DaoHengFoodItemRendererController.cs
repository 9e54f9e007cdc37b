/*
 * Shows one food in the food grid. Start adds a goods icon and forwards clicks on the item as
 * 'ClickFood' with its DaoHengFood, and CommitData fills the affection gain label and the icon's
 * id and count.
 */
using UnityEngine;

public class DaoHengFoodItemRendererController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;

    private UILabel mLblExp;

    protected override void Start()
    {
        GameObject _item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject _goods = Instantiate(_item) as GameObject;
        _goods.transform.parent = gameObject.transform;
        _goods.transform.localPosition = new Vector3(60, 4, 0);
        _goods.transform.localScale = Vector3.one;
        // Removing the icon's collider leaves clicks to this item's own listener.
        Destroy(_goods.GetComponent<BoxCollider>());
        mItemRender = _goods.GetComponent<UIGoodsItemRenderer>();

        mLblExp = UnityHelper.GetLabel(transform, "LabelExp");

        UIEventListener.Get(gameObject).onClick = OnClickFood;

        base.Start();
    }

    private void OnClickFood(GameObject go)
    {
        eventHandler("ClickFood", mData);
    }

    protected override void CommitData()
    {
        base.CommitData();
        DaoHengFood _food = (DaoHengFood)mData;

        mLblExp.text = "好感度" + ColorConfig.GreenString + "+" + _food.award_exp;
        mLblExp.MakePixelPerfect();

        ResourceValue _data = new ResourceValue();
        _data.id = _food.item_id;
        _data.num = _food.num;
        _data.ctype = "item_consume";
        mItemRender.Data = _data.ToValue();
    }
}
