/*
 * Renders one treasure in the treasure selector: its icon, quality frame, selection highlight and
 * a red dot. Clicks raise 'click_head' with the item's SnatchTreasureItemValue.
 */
using UnityEngine;

public class UISnatchTreasureHeadItemRenderer : UIItemRenderer 
{
    //icon:UISprite,border:UISprite,borderBg:UISprite,
    public UISprite icon;
    public UISprite border;
    public UISprite borderBg;
    //highlight:UISprite
    public UISprite highlight;
    //redDot:UISprite
    public UISprite redDot;
	protected override void Start () {
        base.Start();
	}
    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("click_head", mData);
        }
    }

    protected override void CommitData()
    {
        SnatchTreasureItemValue tempData = (SnatchTreasureItemValue)mData;
        if (tempData!=null)
        {
            // get the xml
            XmlItemTreasure tempItem = XmlModel.Get<XmlItemTreasure>(tempData.treaid);
            //load icon atlas
            GameObject iconAtlas = AssetManager.LoadAtCommon("TreasureIcon");
            // load controls
            GameObject borderAtlas = AssetManager.LoadAtCommon("Controls");

            UIAtlas iconAt = iconAtlas.GetComponent<UIAtlas>();

            // commit icon

            icon.atlas = iconAt;
            icon.spriteName = tempItem.head_icon;
            // commit border atlas
            border.atlas = borderAtlas.GetComponent<UIAtlas>();
            border.spriteName = "item_frame_" + tempItem.quality;
            // commit border background
            borderBg.atlas = borderAtlas.GetComponent<UIAtlas>();
            borderBg.spriteName = "frame_color_" +tempItem.quality;
            highlight.gameObject.SetActive(tempData.isSelected);
            // The selected head is drawn smaller, with an 81 frame and a 76 icon against 90 and 85
            // otherwise, and its highlight is on.
            if (tempData.isSelected)
            {
                border.height = 81;
                border.width = 81;
                icon.height = 76;
                icon.width = 76;
                borderBg.height = 81;
                borderBg.width = 81;
            }else{
                border.height = 90;
                border.width = 90;
                icon.height = 85;
                icon.width = 85;
                borderBg.height = 90;
                borderBg.width = 90;
            }
            //redDot
            int tempPartCount = tempItem.fragment_id.Split(',').Length;
            int tempHasFragCount = 0;
            for (int i = 0; i < tempData.frag.Count ; i++)
            {
                if (tempData.frag[i].num>0)
                {
                    tempHasFragCount ++;
                }
            }
            // set red dot
            redDot.gameObject.SetActive(tempPartCount==tempHasFragCount);            
        }
    }
}
