/*
 * Drives the paired single and ten-draw buttons used for tab types 2 and 3. Each click only
 * reports "DrawOne" or "DrawTen" through onTrigger, leaving the request to the owner, which turns
 * them into ten = 0 or 1. CommitData picks the item whose type equals data.type, which the owner
 * sets before passing the VO. It shows the same cost icon on both buttons, with the ten-draw price
 * and points multiplied by ten.
 */
using UnityEngine;

public class LuxuryDrawTenController : UIScriptBehaviour
{
    private UIButton mBtnDraw;
    private UISprite mIcon;
    private UILabel mLblPoint;
    private UILabel mLblPrice;
    private UIButton mBtnDraw10;
    private UISprite mIcon10;
    private UILabel mLblPoint10;
    private UILabel mLblPrice10;

    protected override void Start()
    {
        mBtnDraw = UnityHelper.GetButton(this.transform, "BtnDraw");
        EventDelegate.Add(mBtnDraw.onClick, OnClickDraw);
        mIcon = UnityHelper.GetSprite(mBtnDraw, "Icon");
        mLblPoint = UnityHelper.GetLabel(mBtnDraw, "LabelDesc");
        mLblPrice = UnityHelper.GetLabel(mIcon, "Label");
        mBtnDraw10 = UnityHelper.GetButton(this.transform, "BtnDraw10");
        EventDelegate.Add(mBtnDraw10.onClick, OnClickDraw10);
        mIcon10 = UnityHelper.GetSprite(mBtnDraw10, "Icon");
        mLblPoint10 = UnityHelper.GetLabel(mBtnDraw10, "LabelDesc");
        mLblPrice10 = UnityHelper.GetLabel(mIcon10, "Label");
        base.Start();
    }

    private void OnClickDraw10()
    {
        // onTrigger stays null until the owner assigns it, so clicks before then do nothing.
        if (onTrigger != null)
        {
            onTrigger("DrawTen", null);
        }
    }

    private void OnClickDraw()
    {
        if (onTrigger != null)
        {
            onTrigger("DrawOne", null);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            LuxuryDrawVO data = (LuxuryDrawVO)mData;
            for (int i = 0; i < data.item.Count; i++)
            {
                if (data.item[i].type == data.type)
                {
                    ResourceValue consume = data.item[i].consume;
                    string str = string.Empty;
                    // Cost ids other than these two leave the sprite name empty on both buttons.
                    if (consume.id == 99901)
                    {
                        str = "daoju_01";
                    }
                    if (consume.id == 99902)
                    {
                        str = "daoju_05";
                    }
                    mIcon.spriteName = str;
                    mIcon.MakePixelPerfect();
                    mIcon.width = 30;
                    mIcon.height = 30;
                    mLblPrice.text = consume.num.ToString();
                    mLblPrice.MakePixelPerfect();
                    mLblPoint.text = "[00ff00]" + "獲得" + data.item[i].point + "積分";
                    mLblPoint.MakePixelPerfect();

                    mIcon10.spriteName = str;
                    mIcon10.MakePixelPerfect();
                    mIcon10.width = 30;
                    mIcon10.height = 30;
                    // Ten draws cost and earn ten times a single one: a cost of 20 and 5 points
                    // show as 200 and 50.
                    mLblPrice10.text = (consume.num * 10).ToString();
                    mLblPrice10.MakePixelPerfect();
                    mLblPoint10.text = "[00ff00]" + "獲得" + data.item[i].point * 10 + "積分";
                    mLblPoint10.MakePixelPerfect();
                }
            }
        }
    }
}
