/*
 * Renders one channel in the channel list, showing the selected or normal look by isSelected, and
 * reports a click to its handler as "Selected" with that channel.
 */
using UnityEngine;

public class UIChannelItemRenderer : UIItemRenderer
{
    public GameObject normal;
    public GameObject select;
    public UILabel label;
    public UISprite sprite;

    void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Selected", mData);
        }
    }

    protected override void CommitData()
    {
        ChannelValue value = (ChannelValue)mData;
        if (value != null)
        {
            label.text = value.name;

            normal.SetActive(!value.isSelected);
            select.SetActive(value.isSelected);

            // The flag sprite is named from the channel's flag number, e.g. flag 2 gives "flag_2".
            sprite.spriteName = "flag_" + value.flag;
            sprite.MakePixelPerfect();
        }
    }
}
