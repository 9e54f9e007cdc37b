/*
 * Renders one player-ranking row. Ranks 1 to 3 get their own background sprite, rank-number sprite
 * and colored name; other ranks get a plain background with the number as text. The head frame and
 * icon come from the Controls and HeadIcon atlases, using the hero config's quality and head_icon.
 * The row also shows level, the bracketed platform id and the win count.
 */
using UnityEngine;

/// <summary>
/// 跨服战玩家排行Render
/// </summary>
public class UIGroupWarPlayerRankRender : UIItemRenderer
{
    /// <summary>
    /// 背景板
    /// </summary>
    UISprite background;

    /// <summary>
    /// 名次背景
    /// </summary>
    UISprite rankNumBg;

    /// <summary>
    /// 名次
    /// </summary>
    UISprite rankNum;

    /// <summary>
    /// 名次文本
    /// </summary>
    UILabel rankNumLabel;

    /// <summary>
    /// 头像边框
    /// </summary>
    UISprite headBorder;

    /// <summary>
    /// 头像
    /// </summary>
    UISprite headIcon;

    /// <summary>
    /// 等级
    /// </summary>
    UILabel level;

    /// <summary>
    /// 昵称
    /// </summary>
    UILabel rankName;

    /// <summary>
    /// 区服
    /// </summary>
    UILabel rankServer;

    /// <summary>
    /// 进度文本
    /// </summary>
    UILabel progressLabel;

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
        rankServer = UnityHelper.GetLabel(transform, "UserInfo/Server");

        progressLabel = UnityHelper.GetLabel(transform, "ProgressInfo/Value");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var data = mData as GroupWarPlayerRankValue;

            // Ranks above 3 show the number as text. Every other value, including 0 or negatives,
            // takes the sprite branch.
            if (data.order_num > 3)
            {
                background.spriteName = "rank_item_bg";
                rankNumBg.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);

                rankNumLabel.text = data.order_num.ToString();
            }
            else
            {
                // Sprite names carry the rank; e.g. rank 2 uses rank_item_bg2 and rank_num_2.
                background.spriteName = "rank_item_bg" + data.order_num;
                rankNumBg.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);

                rankNum.spriteName = "rank_num_" + data.order_num; 
            }

            // Atlases are assigned before sprite names because an NGUI sprite name is resolved in
            // the widget's current atlas.
            var headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
            var controlPrefab = AssetManager.LoadAtCommon("Controls");

            var headIconAltas = headIconPrefab.GetComponent<UIAtlas>();
            var controlAltas = controlPrefab.GetComponent<UIAtlas>();
            var xmlHero = XmlModel.Get<XmlHero>(data.hero_id);

            headBorder.atlas = controlAltas;
            headBorder.spriteName = "hero_frame_" + xmlHero.quality;

            headIcon.atlas = headIconAltas;
            headIcon.spriteName = xmlHero.head_icon;


            level.text = data.level.ToString();

            // Ranks 1, 2 and 3 prefix NGUI color tags (orange, magenta, cyan); other names keep
            // the label's own color.
            if (data.order_num == 1)
            {
                rankName.text = "[ff6600]" + data.nickname;
            }
            else if (data.order_num == 2)
            {
                rankName.text = "[ff00ff]" + data.nickname;
            }
            else if (data.order_num == 3)
            {
                rankName.text = "[00ffff]" + data.nickname;
            }
            else
            {
                rankName.text = data.nickname;
            }

            rankServer.text = "[" + data.platformid + "]"; 
            // The progress value shown is the win count.
            progressLabel.text = data.win.ToString();
        }
    }

 }
