/*
 * Draws one team invite in a list and reports the player's choice. Start looks up the item icon,
 * frame, stars and labels and wires the Confirm and Cancel buttons. CommitData resolves the
 * invite's wealth entry to an item config and draws it by quality. Each button passes its name and
 * the bound data to eventHandler.
 */
using UnityEngine;

public class UICityInviteRender : UIItemRenderer
{
    private UISprite mBorder;
    private UISprite mColor;
    private UISprite mIcon;
    private UISprite[] mStars;
    private UILabel mNickname;
    private UILabel mItemName;

    protected override void Start()
    {
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        GameObject stars = UnityHelper.GetObject(transform, "Stars");
        // Inactive children are included, so every star sprite is found even when it is hidden;
        // CommitData then shows or hides each one.
        mStars = stars.GetComponentsInChildren<UISprite>(true);
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mItemName = UnityHelper.GetLabel(transform, "ItemName");

        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton cancel = UnityHelper.GetButton(transform, "Cancel");

        EventDelegate.Add(confirm.onClick, OnClickConfirm);
        EventDelegate.Add(cancel.onClick, OnClickCancel);

        base.Start();
    }

    protected override void CommitData()
    {
        CityInviteValue value = mData as CityInviteValue;
        if (value != null)
        {
            XmlWealth xmlWealth = XmlModel.Get<XmlWealth>(value.wealth_id);
            // The invite's wealth_id leads to an XmlWealth row, and that row's map field selects
            // the item config that is drawn.
            XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(xmlWealth.map);

            mIcon.spriteName = xml.head_icon;
            // Quality selects the sprites and the number of stars. For example, quality 3 gives
            // "frame_color_3" and "item_frame_3" and shows the first three stars.
            mColor.spriteName = "frame_color_" + xml.quality;
            mBorder.spriteName = "item_frame_" + xml.quality;

            // Uses NGUI color markup, with the nickname in cyan and the invitation text in yellow.
            mNickname.text = "[00ffff]" + value.nickname + "[-] [ffff00]邀請您加入";
            mItemName.text = xml.name;
            mItemName.color = ColorConfig.GetColor(xml.quality);

            for (int i = 0; i < mStars.Length; i++)
            {
                mStars[i].gameObject.SetActive(i < xml.quality);
            }
        }
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("Confirm", mData);
        }
    }

    private void OnClickCancel()
    {
        if (eventHandler != null)
        {
            eventHandler("Cancel", mData);
        }
    }
}
