/*
 * List cell for a hero offered for selection. It hosts a UIHeroSellItemRenderer with its silver
 * coin icon hidden and hands mData straight to it.
 */
using UnityEngine;

public class DragonHeroController : UIItemRenderer
{
    private UIHeroSellItemRenderer mItemRender;

    private UILabel mSellPrice;
    private UISprite mSilverCoin;

    protected override void Start()
    {
        GameObject hero_item = AssetManager.LoadAtModule("HeroSellItemRenderer", "Hero");

        GameObject hi_go = Instantiate(hero_item) as GameObject;
        hi_go.transform.parent = gameObject.transform;
        hi_go.transform.localPosition = Vector3.zero;
        hi_go.transform.localScale = Vector3.one;

        mItemRender = hi_go.GetComponent<UIHeroSellItemRenderer>();
        mItemRender.eventHandler = OnClick;
        mSilverCoin = UnityHelper.Get<UISprite>(mItemRender, "SilverCoin");
        mSilverCoin.gameObject.SetActive(false);
        base.Start();
    }

    private void OnClick(string type, object data)
    {
        if(eventHandler != null)
        {
            // Any event from the child, whatever its type, is re-raised as Change, carrying the
            // child's own data rather than mData.
            eventHandler("Change", data);
        }
    }

    protected override void CommitData()
    {
        // Base processing runs before the child receives the data.
        base.CommitData();
        mItemRender.Data = mData;
    }
}
