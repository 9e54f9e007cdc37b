/*
 * Shows one reward by embedding an instance of the GoodsItemRenderer control prefab and feeding it
 * the reward. Start builds that child before base.Start runs. CommitData converts the
 * ResourceValue data with ToValueByBID for the child and sends the child's "clickGoodsItem" events
 * to UIGoodsItemRenderer.ShowItem.
 */
using UnityEngine;

public class UIPresentsRewardItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer itemRenderer;
	
    protected override void Start()
    {
        this.InitView();
        base.Start();
    }

    void Update()
    {
        
    }

    void InitView()
    {
        var obj1 = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls") as GameObject;
        var obj2 = Instantiate(obj1) as GameObject;
        // Unit scale and zero position place the child at this renderer's origin.
        obj2.transform.parent = transform;
        obj2.transform.localScale = Vector3.one;
        obj2.transform.localPosition = Vector3.zero;
        this.itemRenderer = obj2.GetComponent<UIGoodsItemRenderer>();
    }
    protected override void CommitData()
    {
        base.CommitData();
        // A direct cast, so data that is not a ResourceValue throws here; null passes through and
        // is skipped below.
        var resource = (ResourceValue)this.mData;
        if (resource != null && this.itemRenderer != null)
        {
            this.itemRenderer.Data = resource.ToValueByBID();
            this.itemRenderer.eventHandler = OnClickItem;
        }
    }
    private void OnClickItem(string type, object data)
    {

        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
