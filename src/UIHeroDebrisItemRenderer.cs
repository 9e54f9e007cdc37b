/*
 * Draws one fragment row: the hero the fragment composes, with its quality frame, stars, race and
 * name, plus either a progress line or a combine button. Start caches the child widgets and wires
 * three clicks. Combine and head clicks go to eventHandler, while the drop-search button opens
 * ChartDropSearchController directly. CommitData fills the row from mData through the fragment and
 * hero tables.
 */
using UnityEngine;

public class UIHeroDebrisItemRenderer : UIItemRenderer
{
    private UISprite mHeadColor;
    private UISprite mHeadFrame;
    private UISprite mHeadIcon;
    private GameObject mHeadGod;

    private UISprite mRace;
	private UILabel mName;
    private UILabel mNumber;

    private GameObject mUncombine;
    private GameObject mCombine;

    private GameObject mCheckDropOut;

    private UISprite[] mStars;

    protected override void Start()
    {
        this.mHeadColor = UnityHelper.GetSprite(transform,"Head/Color");
        this.mHeadFrame = UnityHelper.GetSprite(transform,"Head/Border");
        this.mHeadIcon = UnityHelper.GetSprite(transform,"Head/Icon");
        this.mHeadGod = UnityHelper.GetObject(transform,"Head/God");

        this.mRace = UnityHelper.GetSprite(transform,"Race");
        this.mName = UnityHelper.Get<UILabel>(transform,"Name");
        this.mNumber = UnityHelper.Get<UILabel>(transform,"Number");

        this.mUncombine = UnityHelper.GetObject(transform,"Uncombine");
        this.mCombine = UnityHelper.GetObject(transform,"Combine");

        this.mCheckDropOut = UnityHelper.GetObject(transform, "CheckDropOut");

        GameObject go = UnityHelper.GetObject(transform,"Quality");
        this.mStars = go.GetComponentsInChildren<UISprite>();

        UIButton button = this.mCombine.GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, this.OnClickCombine);

        UIEventListener.Get(this.mHeadIcon.gameObject).onClick = this.OnClickHero;

        UIButton checkButton = this.mCheckDropOut.GetComponent<UIButton>();
        EventDelegate.Add(checkButton.onClick, this.OnClickCheckDropOut);

        base.Start();
    }

    private void OnClickCombine()
    {
        if (this.eventHandler != null)
        {
            this.eventHandler("ClickCombine", this.mData);
        }
    }

    private void OnClickCheckDropOut()
    {
        HeroDebrisValue value = this.mData as HeroDebrisValue;
        XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(value.id);
        ChartDropSearchController.Show(debris.compose_hero_id);
    }

	/// <summary>
	/// Sends a new HeroValue holding the composed hero's id and level 1 rather than the fragment,
	/// so HeroController can show that hero in HeroPopup under "ClickDebris".
	/// </summary>
	private void OnClickHero(GameObject go)
	{
		if (this.eventHandler != null)
		{
            HeroDebrisValue value = this.mData as HeroDebrisValue;
            XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(value.id);
            HeroValue hero = new HeroValue();  
            hero.hero_id = debris.compose_hero_id;
            hero.hero_level = 1; 

            this.eventHandler("ClickDebris", hero);
		}
	}
    
    protected override void CommitData()
    {
        HeroDebrisValue value = this.mData as HeroDebrisValue;
        if (value != null)
        {
            XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(value.id);
            XmlHero hero = XmlModel.Get<XmlHero>(debris.compose_hero_id);

            UIAtlas atlasHead = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();

            this.mHeadColor.spriteName = "frame_color_" + hero.quality;
            this.mHeadFrame.spriteName = "hero_frame_" + hero.quality;
            this.mHeadIcon.atlas = atlasHead;
            this.mHeadIcon.spriteName = hero.head_icon;
            this.mHeadGod.SetActive(hero.if_god == 1);

            this.mRace.spriteName = "race_" + hero.race;
            this.mName.text = hero.name;
            this.mName.color = ColorConfig.GetColor(hero.quality);
            // Shows only the first quality stars; for example, quality 3 with five star sprites
            // leaves three visible.
            for (int i = 0; i < this.mStars.Length; i++)
            {
                this.mStars[i].gameObject.SetActive(i < hero.quality);
            }

            // Below compose_num the row shows the uncombined state, the drop-search button and the
            // count in red, for example 12/30. From compose_num upward, for example 30/30, the
            // combine button replaces both, and the count is shown without the red tag.
            if (value.num < debris.compose_num)
            {
                this.mUncombine.SetActive(true);
                this.mCombine.SetActive(false);
                this.mCheckDropOut.SetActive(true);

                this.mNumber.text = ColorConfig.MiniumString + "進度: [dd0000]" + value.num + ColorConfig.MiniumString + "/" + debris.compose_num;
            }
            else
            {
                this.mUncombine.SetActive(false);
                this.mCombine.SetActive(true);
                this.mCheckDropOut.SetActive(false);

                this.mNumber.text = ColorConfig.MiniumString + "進度: " + value.num + "/" + debris.compose_num;
            }
        }
    }
}
