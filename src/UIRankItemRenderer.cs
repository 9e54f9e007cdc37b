/*
 * Shows one row of a ranking list for either a dungeon ranking record (FubenOrderListVO) or a
 * tower ranking record (TowerOrderVO). Start looks up every child widget by its path under this
 * transform and hooks a click handler on the head icon. CommitData then checks the runtime type of
 * mData and fills the same widgets from that record. It sets the rank badge, the hero head and its
 * frame, the name, the power, the progress text and an optional guild logo. OnCheckUser uses the
 * same type check to pick a user id for the formation popup.
 */
using UnityEngine;

public class UIRankItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Its sprite name changes with rank: the plain row art from 4th place down, and art per rank
    /// for the top three.
    /// </summary>
    private UISprite background;
    private UISprite rankNumBg;
    private UISprite rankNum;
    private UILabel rankNumLabel;

    private UISprite headBorder;
    private UISprite headIcon;

    private UILabel level;           //等級 
    private UILabel rankName;         //名稱 
    private UILabel fightNum;        //魄力 
    private UILabel progressLabel;	 //進度 
    private UILabel progressValueLabel;  //進度值
    private UILabel progressDescLabel;   // 進度描述
    private UISprite star;    //星星
    private GameObject progressInfo;
    private UISprite mLogoSprite;

    /// <summary>
    /// Every widget field is assigned here before base.Start runs, so the base class finds them set
    /// if it calls CommitData during its own Start.
    /// </summary>
    protected override void Start()
    {
        background = UnityHelper.GetSprite(this.transform, "Background");
        rankNumBg = UnityHelper.GetSprite(this.transform, "RankNumBg");
        rankNum = UnityHelper.GetSprite(this.transform, "RankNumBg/RankNum");
        rankNumLabel = UnityHelper.GetLabel(this.transform, "RankNumLabel");

        headBorder = UnityHelper.GetSprite(this.transform, "Head/Border");
        headIcon = UnityHelper.GetSprite(this.transform, "Head/Icon");
        level = UnityHelper.GetLabel(this.transform, "UserInfo/Level/Label");
        rankName = UnityHelper.GetLabel(this.transform, "UserInfo/Name");
        fightNum = UnityHelper.GetLabel(this.transform, "UserInfo/FightNum/Label");
        progressLabel = UnityHelper.GetLabel(this.transform, "ProgressInfo/ProgressLabel");
        progressValueLabel = UnityHelper.GetLabel(this.transform, "ProgressInfo/ProgressLabel/Label");
        progressDescLabel = UnityHelper.GetLabel(this.transform, "ProgressInfo/ProgressDesc");
        star = UnityHelper.GetSprite(this.transform, "ProgressInfo/ProgressLabel/Label/Star");
        progressInfo = UnityHelper.GetObject(this.transform, "ProgressInfo");
        mLogoSprite = UnityHelper.GetSprite(this.transform, "UserInfo/LogoSprite");

        // Clicking the hero head opens the formation popup for the user in this row.
        UIEventListener.Get(headIcon.gameObject).onClick = OnCheckUser;

        base.Start();
    }

    /// <summary>
    /// Takes cuser_id from whichever of the two record types mData holds; for null or any other
    /// type the click does nothing.
    /// </summary>
    private void OnCheckUser(GameObject go)
    {
        if (mData is FubenOrderListVO)
        {
            CheckFormationPopup.Show(((FubenOrderListVO)mData).cuser_id);
        }
        else if (mData is TowerOrderVO)
        {
            CheckFormationPopup.Show(((TowerOrderVO)mData).cuser_id);
        }
    }

    protected override void CommitData()
    {
        // With no data the method returns, and the widgets keep whatever an earlier commit put in
        // them.
        if (mData == null) return;

        if (mData is FubenOrderListVO)
        {
            FubenOrderListVO data = (FubenOrderListVO)mData;

            // Ranks above 3 show the plain background and the rank as label text. Ranks 1 to 3
            // build sprite names from the rank instead, so order 2 gives "rank_item_bg2" and
            // "rank_num_2".
            if (data.order > 3)
            {
                background.spriteName = "rank_item_bg";

                rankNumBg.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);

                rankNumLabel.text = data.order.ToString();
            }
            else
            {
                background.spriteName = "rank_item_bg" + data.order;    

                rankNumBg.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);

                rankNum.spriteName = "rank_num_" + data.order;
            }

            // The head icon atlas and the shared controls atlas are fetched on every commit, so a
            // reused row always points at the right atlases.
            GameObject headIconFile = AssetManager.LoadAtCommon("HeadIcon");
            GameObject commonFile = AssetManager.LoadAtCommon("Controls");

            UIAtlas headIconAtlas = headIconFile.GetComponent<UIAtlas>();
            UIAtlas commonAtlas = commonFile.GetComponent<UIAtlas>();

            XmlHero heroInfo = XmlModel.Get<XmlHero>(data.hero_id);

            headBorder.atlas = commonAtlas;
            // The frame sprite comes from the hero's quality, so quality 3 gives "hero_frame_3".
            headBorder.spriteName = "hero_frame_" + heroInfo.quality;

            headIcon.atlas = headIconAtlas;
            headIcon.spriteName = heroInfo.head_icon;

            level.text = data.level.ToString();
            // The top three names get an NGUI hex color markup prefix, one color per rank. Other
            // names are shown without markup.
            if (data.order == 1)
            {
                rankName.text = "[ff6600]" + data.name;
            }
            else if (data.order == 2)
            {
                rankName.text = "[ff00ff]" + data.name;
            }
            else if (data.order == 3)
            {
                rankName.text = "[00ffff]" + data.name;
            }
            else
            {
                rankName.text = data.name;
            }

            fightNum.text = data.battle_num.ToString();
            progressLabel.text = "副本進度:";
            // Shows the star count, and the description shows the name of the furthest dungeon
            // reached.
            progressValueLabel.text = data.star.ToString();
            progressDescLabel.gameObject.SetActive(true);
            XmlDungeon info = XmlModel.Get<XmlDungeon>(data.max_fuben_id);
            progressDescLabel.text = info.name;
            star.gameObject.SetActive(true);
            // This is placed higher than the tower layout (-58 against -70), because this layout
            // also shows the description line.
            progressInfo.transform.localPosition = new Vector3(220, -58, 0);
            // Looks up the guild entry only when a guild id is set. A found entry shows its logo
            // and moves the name to x 68.3 to make room; a missing entry clears the logo and puts
            // the name at x 52.3.
            if (data.huid != string.Empty)
            {
                XmlGVGZuHui moileInfo = XmlModel.Get<XmlGVGZuHui>(data.huid);
                if (moileInfo != null)
                {
                    rankName.transform.localPosition = new Vector3(68.3f, 0, 0);
                    mLogoSprite.spriteName = moileInfo.logo_pic;
                }
                else
                {
                    rankName.transform.localPosition = new Vector3(52.3f, 0, 0);
                    mLogoSprite.spriteName = string.Empty;
                }
            }
            else
            {
                // An empty sprite name leaves the logo sprite showing nothing.
                mLogoSprite.spriteName = string.Empty;
            }
        }
        else if (mData is TowerOrderVO)
        {
            // This fills the same widgets as the dungeon branch, but uses nickname for the name
            // and the tower floor as the progress value.
            TowerOrderVO data = (TowerOrderVO)mData;

            if (data.order > 3)
            {
                background.spriteName = "rank_item_bg";

                rankNumBg.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);

                rankNumLabel.text = data.order.ToString();
            }
            else
            {
                background.spriteName = "rank_item_bg" + data.order;

                rankNumBg.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);

                rankNum.spriteName = "rank_num_" + data.order;
            }

            // load texture
            GameObject headIconFile = AssetManager.LoadAtCommon("HeadIcon");
            GameObject commonFile = AssetManager.LoadAtCommon("Controls");

            UIAtlas headIconAtlas = headIconFile.GetComponent<UIAtlas>();
            UIAtlas commonAtlas = commonFile.GetComponent<UIAtlas>();

            XmlHero heroInfo = XmlModel.Get<XmlHero>(data.hero_id);

            headBorder.atlas = commonAtlas;
            headBorder.spriteName = "hero_frame_" + heroInfo.quality;

            headIcon.atlas = headIconAtlas;
            headIcon.spriteName = heroInfo.head_icon;

            level.text = data.level.ToString();
            if (data.order == 1)
            {
                rankName.text = "[ff6600]" + data.nickname;
            }
            else if (data.order == 2)
            {
                rankName.text = "[ff00ff]" + data.nickname;
            }
            else if (data.order == 3)
            {
                rankName.text = "[00ffff]" + data.nickname;
            }
            else
            {
                rankName.text = data.nickname;
            }

            fightNum.text = data.battle_num.ToString();
            progressLabel.text = "爬塔進度:";
            // The floor number gets a floor suffix, so floor 12 shows as "12層".
            progressValueLabel.text = data.floor.ToString() + "層";
            // Tower rows show no description or star, so both are hidden here. The dungeon branch
            // turns them back on when a reused row is filled with a dungeon record.
            progressDescLabel.gameObject.SetActive(false);
            star.gameObject.SetActive(false);
            progressInfo.transform.localPosition = new Vector3(220, -70, 0);
            // Unlike the dungeon branch, this check also treats a null guild id as no guild.
            if (data.huid != null && data.huid != string.Empty)
            {
                XmlGVGZuHui moileInfo = XmlModel.Get<XmlGVGZuHui>(data.huid);

                if (moileInfo != null)
                {
                    rankName.transform.localPosition = new Vector3(68.3f, 0, 0);
                    mLogoSprite.spriteName = moileInfo.logo_pic;
                }
                else
                {
                    rankName.transform.localPosition = new Vector3(52.3f, 0, 0);
                    mLogoSprite.spriteName = string.Empty;
                }
            }
            else
            {
                mLogoSprite.spriteName = string.Empty;
            }
        }
    }
}
