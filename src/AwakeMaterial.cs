/*
 * A material slot built on DragonMaterial that switches between an empty and a filled look.
 * SetData with null shows the background and a pulsing add sign. SetData with a bag entry hides
 * both and shows that item with a count of 1. The Data setter works separately: it stores the
 * entry and shows a texture icon loaded from the awaken equipment config.
 */
using UnityEngine;

public class AwakeMaterial : DragonMaterial
{

    private object mData;
    private UITexture mIcon;
    private TweenAlpha mTween;

    public AwakeMaterial()
    {
    }

    protected override void Start()
    {
        mIcon = UnityHelper.Get<UITexture>(transform, "itemnone");
        // The texture icon starts hidden and appears only when the Data setter is used.
        mIcon.gameObject.SetActive(false);
        base.Start();
    }

    public override void SetData(object data = null)
    {
        mEffect.gameObject.SetActive(false);
        mItemRender.gameObject.SetActive(data != null);
        mAdd.gameObject.SetActive(true);
        mBg.gameObject.SetActive(true);
        mAdd.alpha = 1.0f;
        // Fades the add sign from alpha 1 to 0 over one second, and the ping-pong style makes it
        // pulse back and forth.
        mTween = TweenAlpha.Begin(mAdd.gameObject, 1f, 0);
        mTween.style = UITweener.Style.PingPong;
        if (data != null)
        {
            AwakeBagValue mData = (AwakeBagValue)data;
            // A copy is shown with num set to 1, so the renderer displays a single item whatever
            // the stack count of the bag entry.
            AwakeBagValue awardVO = new AwakeBagValue();
            awardVO.item_id = mData.item_id;
            awardVO.num = 1;
            mItemRender.Data = awardVO;
            mAdd.gameObject.SetActive(false);
            mBg.gameObject.SetActive(false);
            // The original bag entry is stored here, not the one-item copy.
            this.mData = data;

            mIcon.gameObject.SetActive(false);
        }
    }

    public virtual object Data
    {
        get { return mData; }
        set
        {
            mData = value;
            mIcon.gameObject.SetActive(true);
            // The setter casts to AwakeBagValue and uses item_id to find the icon name in the
            // awaken equipment config. The texture is then loaded from the AwakenEquipIcon sprite
            // path.
            AwakeBagValue awakeBagValue = (AwakeBagValue)mData;
            XmlHeroAwakenDirect awakenDirect = XmlModel.Get<XmlHeroAwakenDirect>(awakeBagValue.item_id);
            mIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("AwakenEquipIcon", awakenDirect.icon));
        }
    }
}
