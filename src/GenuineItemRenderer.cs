/*
 * Renders one genuine icon: the name tinted by quality, an animated effect loaded from the entry's
 * head_icon atlas, a check mark and the level. A click is handled by item_type and shop. An owned
 * entry opens GenuineAlert with an upgrade button that leads to GenuineStrengController, a shop
 * entry opens it with no action button, and item_type 1 sends a "check" event to the list's
 * handler. Other combinations do nothing.
 */
using UnityEngine;


public class GenuineItemRenderer : UIItemRenderer
{
    public UILabel lblName;
    public UISprite imgCheck;
    private UISprite mEffects;
    private UISpriteAnimation mEffect;
    private XmlZhenqi mGenuineValue;
    private UILabel mLblLevel;

    protected override void Start()
    {
        mEffects = UnityHelper.GetSprite(this.transform, "Effects");
        mEffect = mEffects.GetComponent<UISpriteAnimation>();
        // The effect animation runs at 9 frames per second.
        mEffect.framesPerSecond = 9;        
        mLblLevel = UnityHelper.GetLabel(this.transform, "Background/LV/Label");
        UIEventListener.Get(this.gameObject).onClick = OnShowGenuine;
        base.Start();
    }

    private void OnShowGenuine(GameObject go)
    {
        GenuineValue value = (GenuineValue)mData;
        if (value.item_type == 0 
            && value.shop == 0)
        {
            // Only a "yes" answer from this alert goes on to open the strengthen dialog.
            GenuineAlert.Show((GenuineValue)mData, OnStreng,"升級","關閉",true,string.Empty);
        }
        if (value.item_type == 0 
            && value.shop == 1)
        {
            GenuineAlert.Show((GenuineValue)mData, null, string.Empty, "關閉", false, string.Empty);
        }
        if (value.item_type == 1)
        {
            // The "check" event is raised only if the owning list has set an event handler.
            if (eventHandler != null)
            {
                eventHandler("check", mData);
            }
        }
    }

    /// <summary>
    /// alert回调
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnStreng(string type,object data) 
    {
        if (type == "yes")
        {
            GenuineStrengController.Show((GenuineValue)mData,null);
        }
    }

    protected override void CommitData() 
    {
        GenuineValue itemData = (GenuineValue)mData;
        mGenuineValue = XmlModel.Get<XmlZhenqi>(itemData.item_id);
        lblName.text = mGenuineValue.name;
        lblName.color = ColorConfig.GetColor(mGenuineValue.quality);
        lblName.MakePixelPerfect();
        // The animation is paused while its atlas and frame prefix are swapped, then restarted
        // from the preset first frame, head_icon + "_01".
        mEffect.Pause();
        string assetPath = AssetURI.GetUIEffectsPath(mGenuineValue.head_icon);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(assetPath);
        mEffects.atlas = atlas;
        mEffects.spriteName = mGenuineValue.head_icon + "_01";
        mEffects.MakePixelPerfect();
        mEffect.namePrefix = mGenuineValue.head_icon;
        mEffect.Play();
        // The check mark follows the entry's check flag, which GenuineGetController clears for
        // every entry it lists.
        imgCheck.gameObject.SetActive(itemData.check);
        imgCheck.MakePixelPerfect();
        mLblLevel.text = itemData.level.ToString();
        mLblLevel.MakePixelPerfect();
    }
}
