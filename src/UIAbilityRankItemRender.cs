/*
 * Draws one row of a ranking list from an AbilityRankValue: a rank badge, hero head and frame,
 * level, coloured name and a battle number. Start binds child widgets by path and connects the
 * head icon click to the ranked user's formation popup. CommitData redraws everything from mData.
 */
using UnityEngine;

public class UIAbilityRankItemRender : UIItemRenderer
{
    private UISprite background;
    private UISprite rankNumBg;
    private UISprite rankNum;
    private UILabel rankNumLabel;
    private UISprite headBorder;
    private UISprite headIcon;
    private UILabel level;
    private UILabel rankName;
    private UILabel progressLabel;

    protected override void Start()
    {
        background = UnityHelper.GetSprite(transform, "Background");
        rankNumBg = UnityHelper.GetSprite(transform, "RankNumBg");
        rankNum = UnityHelper.GetSprite(transform, "RankNumBg/RankNum");
        rankNumLabel = UnityHelper.GetLabel(transform, "RankNumLabel");
        headBorder = UnityHelper.GetSprite(transform, "Head/Border");
        headIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        level = UnityHelper.GetLabel(transform, "UserInfo/Level/Label");
        rankName = UnityHelper.GetLabel(transform, "UserInfo/Name");
        progressLabel = UnityHelper.GetLabel(transform, "ProgressInfo/Label");

        UIEventListener.Get(headIcon.gameObject).onClick = OnCheckUser;

        base.Start();
    }

    private void OnCheckUser(GameObject go)
    {
        // Reads the row's mData at click time, so the popup shows whichever value the row received
        // last.
        CheckFormationPopup.Show((mData as AbilityRankValue).cuser_id);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AbilityRankValue value = mData as AbilityRankValue;

            // Orders above 3 use the plain background and a text number; an order of 3 or less
            // picks sprites by suffix, so order 2 gives rank_item_bg2 and rank_num_2.
            if (value.order > 3)
            {
                background.spriteName = "rank_item_bg";
                rankNumBg.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);
                rankNumLabel.text = value.order.ToString();
            }
            else
            {
                background.spriteName = "rank_item_bg" + value.order;
                rankNumBg.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);
                rankNum.spriteName = "rank_num_" + value.order;
            }

            // Both atlases are loaded on every CommitData call and assigned to the head sprites
            // below.
            GameObject headAtlas = AssetManager.LoadAtCommon("HeadIcon");
            GameObject controlAtlas = AssetManager.LoadAtCommon("Controls");
            UIAtlas headIconAtlas = headAtlas.GetComponent<UIAtlas>();
            UIAtlas controlIconAtlas = controlAtlas.GetComponent<UIAtlas>();
            int heroId = value.hero_id;
            // The head icon and frame come from the hero's static data found by hero_id, and the
            // frame sprite name ends with the hero's quality.
            XmlHero head = XmlModel.Get<XmlHero>(heroId);

            #region 绘制userInfo

            headBorder.atlas = controlIconAtlas;
            headBorder.spriteName = "hero_frame_" + head.quality;
            headIcon.atlas = headIconAtlas;
            headIcon.spriteName = head.head_icon;
            level.text = value.level.ToString();
            // Ranks 1 to 3 get an NGUI colour tag in front of the name, and other ranks show the
            // name without a tag.
            if (value.order == 1)
            {
                rankName.text = "[ff6600]" + value.name;
            }
            else if(value.order == 2)
            {
                rankName.text = "[ff00ff]" + value.name;
            }
            else if(value.order == 3)
            {
                rankName.text = "[00ffff]" + value.name;
            }
            else
            {
                rankName.text = value.name;
            }
            progressLabel.text = value.battle_num.ToString();

            #endregion
        }
    }
}
