/*
 * Material slot that shows a plus sign and a glow while empty, and a goods item once SetData
 * receives a value. Subclasses can override SetData.
 */
using UnityEngine;

public class DragonMaterial : Controller
{
    protected UIGoodsItemRenderer mItemRender;

    /// <summary>
    /// 显示加号
    /// </summary>
    protected UISprite mAdd;

    /// <summary>
    /// 背景光晕
    /// </summary>
    protected GameObject mBg;


    /// <summary>
    /// 特效
    /// </summary>
    protected UISprite mEffect;

    protected override void Start()
    {
        mAdd = UnityHelper.GetSprite(transform, "Default/Add");
        mBg  = UnityHelper.GetObject(transform, "Default/Bg");

        GameObject itemrender_go = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Instantiate(itemrender_go) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The instantiated item loses its BoxCollider, so clicks are not caught by the item
        // itself.
        Destroy(go.GetComponent<BoxCollider>());

        mItemRender = go.GetComponent<UIGoodsItemRenderer>();
        mItemRender.gameObject.SetActive(false);

        mEffect = UnityHelper.GetSprite(transform, "Effect");
        mEffect.gameObject.SetActive(false);

        base.Start();
    }

    /// <summary>
    /// The effect is always hidden first. Null empties the slot, and any other value hides the plus
    /// sign and glow and is shown in the goods renderer.
    /// </summary>
    public virtual void SetData(object data = null)
    {
        mEffect.gameObject.SetActive(false);

        mItemRender.gameObject.SetActive(data != null);
        mAdd.gameObject.SetActive(true);
        mBg.gameObject.SetActive(true);

        if (data != null)
        {
            if(data is CopyEquipValue)
            {
                CopyEquipValue equipvalue = (CopyEquipValue)data;
                // A CopyEquipValue is rebuilt as an EquipValue with item_id, level, num and etid
                // copied, so the goods renderer receives that type. Other values pass through
                // unchanged.
                data = new EquipValue() { item_id = equipvalue.item_id, level = equipvalue.level, num = equipvalue.num, etid = equipvalue.etid };
            }
            mItemRender.Data = data;
            
            mAdd.gameObject.SetActive(false);
            mBg.gameObject.SetActive(false);
        }
    }
}
