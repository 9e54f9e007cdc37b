/*
 * Fills one backup treasure list entry from a TreasureValue and its XmlItemTreasure row: icon,
 * frames, refine bonus, attribute text, type icon, wearer tip and one small renderer per inlaid
 * stone. Start runs Initialize before base.Start. Initialize finds the type icon, builds the stone
 * renderers under the stone grid and collects them, hidden, into mStones. The setup button raises
 * "SetupTreasure". CommitData first hides every stone renderer so a reused entry drops its
 * previous stones, then shows one for each entry in listStone.
 */
using UnityEngine;

public class UIFormationBackupTreasureRenderer : UIItemRenderer {
	
	
	public UISprite equipIcon;
    public UISprite equipBorder;
    public UISprite equipIconBg;
	
	public UILabel level; 
	public UILabel equipName;
    public UISprite qualification;
    public UILabel refine;
	public UILabel quality;	
    public UILabel lineupTips;
    public UILabel attribute;

    /// <summary>
    /// Built once in Initialize and reused by every CommitData call. Stone i of the data is drawn
    /// by mStones[i].
    /// </summary>
    private UIGrid mStoneGrid;
    private UITreasureStoneSmallRenderer[] mStones;

    private UISprite mType;

    public void OnClickSetup () {
        if (eventHandler != null) {
			AudioManager.PlayButtonSound();
            eventHandler.Invoke("SetupTreasure", mData);
        }
    }
	
	protected override void Start () {
		Initialize();
		base.Start();
	}

    protected virtual void Initialize() {
        mType = UnityHelper.GetSprite(transform, "Type/Icon");

        mStoneGrid = UnityHelper.Get<UIGrid>(transform, "EquipBorder/StoneGrid");
        // Four stone renderers are created under the grid, each with unit scale and zero position
        // so the grid can lay them out.
        for (int i = 0; i < 4; i++)
        {
            GameObject prefab = AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
            GameObject grid = Object.Instantiate(prefab) as GameObject;
            grid.transform.parent = mStoneGrid.transform;
            grid.transform.localScale = Vector3.one;
            grid.transform.localPosition = Vector3.zero;
        }
        // Asks the grid to lay out the children just added.
        mStoneGrid.repositionNow = true;

        // Collects the stone renderers under the grid in child order, which gives the index
        // mapping CommitData relies on.
        mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();
        for (int i = 0; i < mStones.Length; i++)
        {
            mStones[i].gameObject.SetActive(false);
        }
    }
	

	protected override void CommitData () {
        TreasureValue value = mData as TreasureValue;
        for (int i = 0; i < mStones.Length; i++)
        {
            mStones[i].gameObject.SetActive(false);
        }

        if (value != null)
        {
		    XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
		    if (xml != null) {
                GameObject equipIconPrefab = AssetManager.LoadAtCommon("TreasureIcon");
                GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");

                UIAtlas equipIconAtlas = equipIconPrefab.GetComponent<UIAtlas>();
                UIAtlas controlsAtlas = controlsPrefab.GetComponent<UIAtlas>();

			    equipIcon.atlas = equipIconAtlas;
			    equipIcon.spriteName = xml.head_icon;

                equipBorder.atlas = controlsAtlas;
			    equipBorder.spriteName = "item_frame_" + xml.quality;
			
			    equipIconBg.atlas = controlsAtlas;
			    equipIconBg.spriteName = "frame_color_" + xml.quality;

                quality.text = "[4A190A]" + xml.quality;
                // A refine of 0 clears the label rather than showing "+0".
                if (value.refine == 0)
                {
                    refine.text = string.Empty;
                }
                else {
                    refine.text = "精煉屬性 +"+value.refine;
                }
			    equipName.color = ColorConfig.GetColor(xml.quality);
			    equipName.text = xml.name;
			    level.text = value.level.ToString();

                qualification.spriteName = "qualification_" + xml.qualifications;
                qualification.MakePixelPerfect();

                attribute.text = "[4A190A]"+TreasureHelper.GetAttributeString(value);
                mType.spriteName = "equiptype_" + xml.minor_type;
                if (value.hpos > 0)
                {
                    GlobalModel model = ModelManager.GetModel<GlobalModel>();
                    HeroValue heroValue = model.GetHeroByHPos(value.hpos);
                    if (heroValue != null) {
                        lineupTips.text = "@" + heroValue.hero_name;
                    }
                    lineupTips.gameObject.SetActive(true);
                }
                else
                {
                    lineupTips.gameObject.SetActive(false);
                }
            }

            // Runs even when the config row is missing. Stones are assigned by index, so listStone
            // must hold no more entries than mStones. With two stones, only mStones[0] and
            // mStones[1] are shown.
            if (value.listStone.Count > 0)
            {
                for (int i = 0; i < value.listStone.Count; i++)
                {
                    mStones[i].Data = value.listStone[i];
                    mStones[i].gameObject.SetActive(true);
                }
            }
        }
	}
}
