/*
 * Renders one title row. CommitData shows the picture named by the XmlCallBoard record for the
 * entry's seri_id, and shows the Select highlight only when select is 1. A click on the row sends
 * "Click" with the entry to eventHandler.
 */
using UnityEngine;
public class NewBulletinBoardTittleItemRenderer : UIItemRenderer
{
    UISprite mImgTittle;
    UISprite mSelect;
    protected override void Start()
    {
        this.mImgTittle = UnityHelper.GetSprite(this.transform, "Tittle");
        this.mSelect = UnityHelper.GetSprite(this.transform, "Select");
        this.mSelect.gameObject.SetActive(false);

        UIEventListener.Get(this.gameObject).onClick = OnClickItem;
        base.Start();
    }
    void OnClickItem(GameObject gameObject)
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
    protected override void CommitData()
    {

        if (mData != null)
        {
            BoardsNewsInfoValue data = (BoardsNewsInfoValue)mData;
            XmlCallBoard panel = XmlModel.Get<XmlCallBoard>(data.seri_id);
            // When no record exists for the seri_id, the sprite keeps whatever name it had before.
            if (panel != null)
            {
                mImgTittle.spriteName = panel.board_picture;
            }
            mImgTittle.MakePixelPerfect();
            if(data.select == 1)
            {
                this.mSelect.gameObject.SetActive(true);
            }
            else
            {
                this.mSelect.gameObject.SetActive(false);
            }
        }
    }
}
