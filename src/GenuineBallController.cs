/*
 * Renderer whose data is an effects name string. CommitData loads the atlas at that name's UI
 * effects path, applies it to the "GenuineBall" sprite, and resizes the sprite pixel-perfect.
 */
using UnityEngine;

public class GenuineBallController : UIItemRenderer
{
    private UISprite mBody;

    protected override void CommitData()
    {
        base.CommitData();
        string mData = (string) this.mData;
        string uIEffectsPath = AssetURI.GetUIEffectsPath(mData);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(uIEffectsPath);
        this.mBody.atlas = atlas;
        this.mBody.MakePixelPerfect();
    }

    protected override void Start()
    {
        this.mBody = UnityHelper.GetSprite(base.transform, "GenuineBall");
        base.Start();
    }
}
