/*
 * Wraps a goods item view inside a draw-grid cell and shows an overlay depending on the resource's
 * tid. Start instantiates the goods renderer as a child and hides the overlay. CommitData then
 * hands the resource's ToValue result to it and shows the overlay for any tid other than 0. The
 * draw controller uses this to cover every cell except the current one.
 */
using UnityEngine;

public class LuxuryDrawItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UISprite mOverLay;

    protected override void Start()
    {
        GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject instance = Instantiate(obj) as GameObject;
        instance.transform.parent = this.gameObject.transform;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        mItemRender = instance.GetComponent<UIGoodsItemRenderer>();
        mItemRender.eventHandler = OnClick;
        mOverLay = UnityHelper.GetSprite(this.transform, "OverLay");
        mOverLay.gameObject.SetActive(false);
        base.Start();
    }

    private void OnClick(string type, object data)
    {
        if (data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            ResourceValue resource = (ResourceValue)mData;
            mItemRender.Data = resource.ToValue();
            if (resource.tid == 0)
            {
                mOverLay.gameObject.SetActive(false);
            }
            else
            {
                mOverLay.gameObject.SetActive(true);
            }
        }
    }
}
