/*
 * Renders one treasure fragment with its icon, quality frame and owned count, and raises
 * 'click_frag' with its SnatchTreasureFragValue when clicked. A second sprite, the Icon child,
 * carries the same fragment icon; MoveTheFrag shows and tweens it for the compose effect.
 */
using UnityEngine;

public class UISnatchTreasureFragItemRenderer :UIItemRenderer 
{
    //icon:UISprite,border:UISprite,borderBg;UISprite,highlight:UISprite
    public UISprite icon;
    public UISprite border;
    public UISprite borderBg;
    public UISprite highlight;
    // count:UILabel
    public UILabel count;
    //mFrag:UISprite
    private UISprite mFrag;
    protected override void Start()
    {
        mFrag = UnityHelper.GetSprite(transform, "Icon");
        base.Start();    
    }
    protected override void CommitData()
    {
        SnatchTreasureFragValue tempData = (SnatchTreasureFragValue)mData;
        if (tempData != null)
        {
            XmlItemTreasureFragment tempItem = XmlModel.Get<XmlItemTreasureFragment>(tempData.fragId);

            //load frag Atlas
            GameObject icoAtlas = AssetManager.LoadAtCommon("TreasureFragIcon");

            //load controls
            GameObject controlsArt = AssetManager.LoadAtCommon("Controls");

            UIAtlas fragArt = icoAtlas.GetComponent<UIAtlas>();
            UIAtlas controlArt = controlsArt.GetComponent<UIAtlas>();

            // set icon frag
            icon.atlas = fragArt;

            icon.spriteName = tempItem.head_icon;

            // set mFrag
            mFrag.atlas = fragArt;

            mFrag.spriteName = tempItem.head_icon;

            // set border
            border.atlas = controlArt;

            border.spriteName = "item_frame_"+tempItem.quality;

            // set border bg

            borderBg.atlas = controlArt;

            borderBg.spriteName = "frame_color_"+tempItem.quality;

            // set count

            count.text = tempData.fragCount.ToString();

            // The highlight shows only when none of this fragment are owned.
            highlight.gameObject.SetActive( tempData.fragCount==0);

        }
    }

    public void MoveTheFrag(Vector3 vec)
    {
        mFrag.gameObject.SetActive(true);
        // Moves over 10 seconds to the negated offset, the opposite of where the body renderer
        // placed this fragment.
        TweenPosition t =TweenPosition.Begin(mFrag.gameObject,10,-vec);
        t.AddOnFinished(OnFinished);
    }

    private void OnFinished()
    {
    }

    private void OnClick()
    {
        if (eventHandler!=null)
        {
            eventHandler("click_frag",mData);
        }
    }
}
