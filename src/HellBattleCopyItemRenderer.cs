/*
 * Renders one hell-battle stage row. Start finds the frame, icon, name and star sprites and wires
 * the start button. CommitData fills them from a HellBattleCopyVO, and a click sends the OnClick
 * string with the row's data to the list's eventHandler.
 */
using UnityEngine;

public class HellBattleCopyItemRenderer : UIItemRenderer
{
    public static string OnClick = "OnClickStart";

    private UISprite mFrameColor;
    private UISprite mFrameBorder;
    private UISprite mIcon;
    private UILabel mLblName;
    private UISprite[] mStar;
    private UIButton mBtn;

    protected override void Start()
    {
        Transform trans = UnityHelper.Get<Transform>(transform, "GoodsItemRenderer");
        mFrameColor = UnityHelper.GetSprite(trans, "Color");
        mFrameBorder = UnityHelper.GetSprite(trans, "Border");
        mIcon = UnityHelper.GetSprite(trans, "Icon");
        mLblName = UnityHelper.GetLabel(transform, "LabelName");
        mLblName.text = string.Empty;
        GameObject star = UnityHelper.GetObject(transform, "Label/Grid");
        // The stars are every UISprite found under Label/Grid, and they all stay hidden until data
        // arrives.
        mStar = star.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < mStar.Length; i++)
        {
            mStar[i].gameObject.SetActive(false);
        }
        mBtn = UnityHelper.GetButton(transform, "BtnStart");
        EventDelegate.Add(mBtn.onClick, OnClickStart);
        base.Start();
    }

    private void OnClickStart()
    {
        if (eventHandler != null)
        {
            eventHandler(OnClick, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleCopyVO vo = (HellBattleCopyVO)mData;
            mLblName.text = vo.name;
            // The name color and both frame sprites use type_level + 2 as their index; for
            // example, type_level 1 gives color 3, "frame_color_3" and "item_frame_3".
            mLblName.color = ColorConfig.GetColor(vo.type_level + 2);
            mLblName.MakePixelPerfect();
            for (int i = 0; i < mStar.Length; i++)
            {
                mStar[i].gameObject.SetActive(false);
            }
            // vo.star must not exceed mStar.Length; with three star sprites and star 2, the first
            // two show and the third stays hidden from the reset loop above.
            for (int i = 0; i < vo.star; i++)
            {
                mStar[i].gameObject.SetActive(true);
            }
            GameObject obj = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas altas = obj.GetComponent<UIAtlas>();
            mIcon.atlas = altas;
            mIcon.spriteName = vo.hell_head;
            mFrameColor.spriteName = "frame_color_" + (vo.type_level + 2);
            mFrameBorder.spriteName = "item_frame_" + (vo.type_level + 2);
        }
    }
}
