/*
 * Head icon for one boss in the selection strip. It embeds a goods item renderer without its name
 * label, and a pulsing line sprite marks the selected boss. Clicks are forwarded only for bosses
 * that are not already selected.
 */
using UnityEngine;

public class NewDragonHeadItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UISprite mLine;

    protected override void Start()
    {
        GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject child = Instantiate(obj) as GameObject;
        child.transform.parent = gameObject.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        mItemRender = child.GetComponent<UIGoodsItemRenderer>();

        UILabel lab = UnityHelper.GetLabel(mItemRender, "Name");
        lab.gameObject.SetActive(false);

        mLine = UnityHelper.GetSprite(transform, "Line");
        mLine.gameObject.SetActive(false);

        // The line fades between full and zero alpha in a ping-pong loop; CommitData only switches
        // it on or off.
        TweenAlpha tween = TweenAlpha.Begin(mLine.gameObject, 0.8f, 0.0f);
        tween.style = UITweener.Style.PingPong;

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            NewDragonBossData vo = (NewDragonBossData)mData;
            ResourceValue res =new ResourceValue();
            // The boss id is wrapped as a resource value with bid 7 and count 1 so that the goods
            // renderer can draw it.
            res.id = vo.draid;
            res.bid = 7;
            res.num = 1;
            mItemRender.Data = res.ToValueByBID();
            mItemRender.eventHandler = OnClickItem;
            if (vo.select == 1)
            {
                mLine.gameObject.SetActive(true);
            }
            else
            {
                mLine.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            NewDragonBossData vo = (NewDragonBossData)mData;
            // Clicking the already selected boss sends nothing, which avoids a redundant boss info
            // request.
            if (vo.select == 0)
            {
                onTrigger(NewDragonBossBattlEventType.CLICK_SELECT_ITEM, vo);
            }
        }
    }

}
