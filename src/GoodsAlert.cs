/*
 * Shows a popup describing one reward or inventory entry: icon, quality frame, coloured name,
 * count and description. Show instantiates the prefab, registers it as a popup and assigns Data,
 * whose setter calls InvalidNow. CommitData picks a branch by the runtime type of the value, reads
 * the matching XmlModel record by id and loads the icon atlas prefab for that category. The
 * confirm and close buttons both destroy the popup, and confirm also plays the button sound.
 */
using UnityEngine;

public class GoodsAlert : UIAutoCommitBehaviour
{
    private UISprite mFrameColor;
    private UISprite mFrameBorder;
    private UISprite mIcon;
    private UISprite mFlag;
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mDescription;
    private object mData;

    protected override void Start()
    {
        // Widgets are found by path under Alert/GoodsInfo, so the prefab must keep these child
        // names.
        GameObject goodsInfo = UnityHelper.GetObject( transform, "Alert/GoodsInfo" );
        mFrameColor = UnityHelper.GetSprite( goodsInfo, "Item/Color" );
        mFrameBorder = UnityHelper.GetSprite( goodsInfo, "Item/Frame" );
        mIcon = UnityHelper.GetSprite( goodsInfo, "Item/Icon" );
        mFlag = UnityHelper.GetSprite( goodsInfo, "Item/Flag" );
        mName = UnityHelper.GetLabel( goodsInfo, "Name" );
        mNumber = UnityHelper.GetLabel( goodsInfo, "Number" );
        mDescription = UnityHelper.GetLabel( goodsInfo, "Description" );

        UIButton confirm = UnityHelper.GetButton( transform, "Alert/Confirm" );
        UIButton close = UnityHelper.GetButton( transform, "Alert/CloseButton" );

        EventDelegate.Add( confirm.onClick, OnConfirm );
        EventDelegate.Add( close.onClick, Close );

        base.Start();
    }

    protected override void CommitData()
    {
        // With no data nothing is drawn, and the widgets keep whatever they showed before.
        if( mData == null )
            return;
        // The is checks run in order and the first match wins. Each branch names the frame sprites
        // as prefix plus quality, so quality 3 gives frame_color_3 and item_frame_3, and it
        // colours the name through ColorConfig by the same quality.
        if( mData is DirectValue )
        {
            DirectValue data = mData as DirectValue;
            XmlItemDirect xmlData = XmlModel.Get<XmlItemDirect>( data.item_id );
            // The atlas comes from a separately loaded prefab per category: DirectIcon for direct
            // items and resources, EquipIcon for equipment and its fragments, TreasureIcon,
            // TreasureFragIcon, and HeadIcon for heroes and hero debris.
            GameObject atlasObj = AssetManager.LoadAtCommon( "DirectIcon" );
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num.ToString();
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( false );
        }
        else if( mData is EquipValue )
        {
            EquipValue data = mData as EquipValue;
            XmlItemArm xmlData = XmlModel.Get<XmlItemArm>( data.item_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "EquipIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num.ToString();
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( false );
        }
        else if( mData is EquipFragmentValue )
        {
            EquipFragmentValue data = mData as EquipFragmentValue;
            XmlItemFragment xmlData = XmlModel.Get<XmlItemFragment>( data.item_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "EquipIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num.ToString();
            mDescription.text = xmlData.info;

            // The flag sprite is shown only in the EquipFragmentValue, TreasureFragmentValue and
            // HeroDebrisValue branches.
            mFlag.gameObject.SetActive( true );
        }
        else if( mData is TreasureValue )
        {
            TreasureValue data = mData as TreasureValue;
            XmlItemTreasure xmlData = XmlModel.Get<XmlItemTreasure>( data.item_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "TreasureIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num.ToString();
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( false );
        }
        else if( mData is TreasureFragmentValue )
        {
            TreasureFragmentValue data = mData as TreasureFragmentValue;
            XmlItemTreasureFragment xmlData = XmlModel.Get<XmlItemTreasureFragment>( data.item_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "TreasureFragIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num.ToString();
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( true );
        }
        else if( mData is HeroValue )
        {
            HeroValue data = mData as HeroValue;
            XmlHero xmlData = XmlModel.Get<XmlHero>( data.hero_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "HeadIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            // The count is a fixed text of 1 here, not read from the value.
            mNumber.text = "數量: 1";
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( false );
        }
        else if( mData is HeroDebrisValue )
        {
            HeroDebrisValue data = mData as HeroDebrisValue;
            // The debris record supplies only the name; icon, quality and description come from
            // the hero that its compose_hero_id points to.
            XmlHerosDebris xmlHerosDebris = XmlModel.Get<XmlHerosDebris>( data.id );
            XmlHero xmlData = XmlModel.Get<XmlHero>( xmlHerosDebris.compose_hero_id );
            GameObject atlasObj = AssetManager.LoadAtCommon( "HeadIcon" );
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mIcon.atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.spriteName = xmlData.head_icon;
            mName.text = xmlHerosDebris.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            mNumber.text = "數量: " + data.num;
            mDescription.text = xmlData.info;

            mFlag.gameObject.SetActive( true );
        }
        else if( mData is ResourceValue )
        {
            ResourceValue data = mData as ResourceValue;
            XmlResourceBaseCell xmlData = XmlModel.Get<XmlResourceBaseCell>( data.id );
            // Only this branch checks for a missing record. When the record is null the method
            // returns before touching any widget, so the popup keeps what was drawn before.
            if( xmlData == null )
            {
                return;
            }
            GameObject atlasObj = AssetManager.LoadAtCommon( "DirectIcon" );
            UIAtlas atlas = atlasObj.GetComponent<UIAtlas>();
            mIcon.atlas = atlas;
            mIcon.spriteName = xmlData.head_icon;
            mFrameColor.spriteName = "frame_color_" + xmlData.quality;
            mFrameBorder.spriteName = "item_frame_" + xmlData.quality;
            mNumber.text = "數量: " + data.num;
            mName.text = xmlData.name;
            mName.color = ColorConfig.GetColor( xmlData.quality );
            // The description slot shows the resource name again.
            mDescription.text = xmlData.name;

            mFlag.gameObject.SetActive( false );
        }
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    /// <summary>
    /// Both buttons end here, and the object is destroyed directly with GameObject.Destroy.
    /// </summary>
    public void Close()
    {
        GameObject.Destroy( gameObject );
    }

    public object Data
    {
        get { return mData; }
        set { mData = value; InvalidNow(); }
    }

    public static void Show( object data )
    {
        // A null value creates no popup at all.
        if( data == null )
            return;

        GameObject res = AssetManager.LoadAtControls( "GoodsAlert" );
        GameObject instance = GameObject.Instantiate( res ) as GameObject;

        GoodsAlert ga = instance.GetComponent<GoodsAlert>();

        PopupManager.AddPopup( instance, true, true, null );

        // Data is assigned after AddPopup, and its setter calls InvalidNow with the value in
        // place.
        ga.Data = data;
    }

    /// <summary>
    /// A value statically typed ResourceValue is converted with ToValue and drawn by whichever
    /// branch matches the result. The ResourceValue branch of CommitData is reached only when a
    /// ResourceValue arrives through the object overload.
    /// </summary>
    public static void Show( ResourceValue data )
    {
        Show( data.ToValue() );
    }
}
