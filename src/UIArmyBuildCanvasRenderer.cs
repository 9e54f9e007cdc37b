/*
 * Displays one family construction tier from a BuildInfoValue. The title comes from its id (1 to
 * 3). The cost line shows silver when s_cost is positive, otherwise gold when g_cost is positive,
 * otherwise nothing, and it is followed by the family build points gained. A second label shows
 * the personal contribution gained. Pressing the build button raises Family_day_devote with the
 * tier id.
 */
using UnityEngine;

public class UIArmyBuildCanvasRenderer : UIItemRenderer
{
    public UILabel titleLabel;
    public UISprite icon;
    public UILabel infoLabel;
    public UIButton buildBtn;
    public UILabel personalLabel;

    private UIAddSpriteAtLabel mAddSprite;

    protected override void Start()
    {
        EventDelegate.Add(buildBtn.onClick, OnBuild);
        mAddSprite = UnityHelper.Get<UIAddSpriteAtLabel>(transform, "PersonalLabel");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            BuildInfoValue info = mData as BuildInfoValue;
            switch (info.id)
            {
                case 1:
                    titleLabel.text = "初級建設";
                    break;
                case 2:
                    titleLabel.text = "中級建設";
                    break;
                case 3:
                    titleLabel.text = "高階建設";
                    break;

            }
            GameObject atliPrefab = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = atliPrefab.GetComponent<UIAtlas>();
            icon.atlas = atlas;
            // Silver takes precedence, so an entry with both costs set shows only the silver cost;
            // with neither, the icon keeps its earlier sprite.
            if (info.s_cost > 0)
            {
                icon.spriteName = "daoju_03";
                infoLabel.text = "消耗" + info.s_cost + "銀幣\n";
            }
            else if( info.g_cost > 0)
            {
                icon.spriteName = "daoju_07";
                infoLabel.text = "消耗[ffff00]" + info.g_cost + "金判[-]\n";
            }
            else
            {
                infoLabel.text = "";
            }
            infoLabel.text += "增加[00ff00]" + info.build_exp + "點[-]家族總建設";
            personalLabel.text = "增加[00ff00]" + info.per_offer + "[-]{daoju_gongxian}個人貢獻";
            // Called after the text is set, so the helper works from the new label text that
            // contains the {daoju_gongxian} token.
            mAddSprite.Refresh();
        }
    }

    void OnBuild()
    {
        AudioManager.PlayButtonSound();

        BuildInfoValue info = mData as BuildInfoValue;


        eventHandler("Family_day_devote",info.id);
    }
}
