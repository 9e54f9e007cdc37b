/*
 * Runs a singleton popup that shows a treasure's details: its base, refine and unlock attributes,
 * its unions, its gem stones, and a row of action buttons built from a '|'-separated flag string.
 * CommitData lays out the stone section according to the number of stones, rebuilds the buttons,
 * and decides whether the stone button and its red dot are shown. A button click maps its flag to
 * an action name, passes it with the treasure to Handler and closes the popup. The stone button is
 * locked until the user's level reaches the "TreasureStone" open condition; once open, it selects
 * the treasure in TreasureStoneModel and opens that module. Show sets Handler, Flags and Data,
 * then calls InvalidNow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PartTreasurePopup;

public class TreasureUnionPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Shared popup instance; only the first Show builds and opens it.
    /// </summary>
    private static TreasureUnionPopup mInstance = null;

    private UITreasureBodyRender     mBodyRender;
    private TreasureAttribute        mAttribute;
    private TreasureUnion            mUnion;

    private UIGrid mButtonGrid;
    /// <summary>
    /// Buttons built from the flags; each CommitData destroys them all and builds them again.
    /// </summary>
    private List<UnityEngine.GameObject> mButtons;

    private UIButton mStoneButton;
    private UIAnimation mShine;
    private GameObject mOpenFlag;
    private NumberSprite mNumber;
    private UISprite mRedDot;

    private TypeEventHandler Handler;
	/// <summary>
	/// Action names joined by '|'; OnClickButton handles Replace, Setdown, Strengthen, Refine and
	/// DropSearch. It must be set before CommitData splits it.
	/// </summary>
	private String mFlags;
    private TreasureValue Data;

	//本地存储
	private GlobalModel mGlobalModel;

    private GameObject mUnionInfo;
    private GameObject mStoneInfo;
    private UIGrid mStoneAttributeGrid;
    /// <summary>
    /// Stone labels indexed by stone position minus one, so the stone in position 1 uses label 0.
    /// </summary>
    private UILabel[] mStoneAttributes;
    private UISprite mStoneLine;


    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    /// <summary>
    /// Quality above 3 together with a Strengthen flag decides whether the stone button shows, and
    /// from that whether the red dot can show.
    /// </summary>
    protected override void CommitData()
    {
        bool attribute = false;
        bool hasStrengthen = false;
        if (null != Data)
        {
            XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);

            mBodyRender.Data = Data;

            mAttribute.SetName(itemTreasure.name, itemTreasure.quality);
            mAttribute.SetAddition(Data.refine);
            mAttribute.SetLevel(Data.level);
            mAttribute.SetDescription(itemTreasure.info);
            mAttribute.SetNormalAttribute(TreasureHelper.GetBaseAttributeString(Data));
            mAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(Data));
            mAttribute.SetUnlockAttribute(TreasureHelper.GetAwawkeAttributeString(Data));
    
            mUnion.SetUnions(itemTreasure.union_id);

            attribute = itemTreasure.quality > 3;

        }

        // With no stones the stone block is hidden and the union block moves up. With one or two
        // stones it uses the shorter offsets; with more than two it uses the taller ones.
        if (Data.listStone.Count <= 0)
        {
            mUnionInfo.transform.localPosition = new Vector3(0, -48, 0);
            mStoneButton.transform.localPosition = new Vector3(-261, 497, 0);
            mStoneInfo.SetActive(false);
        }
        else
        {
            mStoneInfo.SetActive(true);
            // Every label is hidden first, so stones removed since the last commit leave no old
            // text behind.
            for (int i = 0; i < mStoneAttributes.Length; ++i)
            {
                mStoneAttributes[i].gameObject.SetActive(false);
            }

            for (int j = 0; j < Data.listStone.Count; ++j)
            {
                TreasureStoneValue stoneValue = Data.listStone[j];
                XmlItemTreasureGem item = XmlModel.Get<XmlItemTreasureGem>(stoneValue.item_id);
                string attributeDes = String.Empty;
                // add_attribute is split on commas: the first part is the key of a numeric entry,
                // and the second is the value shown after "+". A num_type of 2 adds "%", so a
                // value of 12 is shown as " +12%".
                String[] attr_addtions = item.add_attribute.Split(',');
                XmlNumericBaseCell numItem = XmlModel.Get<XmlNumericBaseCell>(attr_addtions[0]);
                // A stone whose key has no numeric entry is skipped, and its label stays hidden.
                if (numItem == null)
                {
                    continue;
                }
                if (attributeDes != String.Empty)
                {
                    attributeDes += " ";
                }
                attributeDes += ColorConfig.GetTresureStoneColorStr(item.type) + numItem.display + " +" + attr_addtions[1];
                
                if (2 == numItem.num_type)
                {
                    attributeDes += "%";
                }

                mStoneAttributes[stoneValue.position - 1].gameObject.SetActive(true);
                mStoneAttributes[stoneValue.position - 1].text = attributeDes;
            }

            mStoneAttributeGrid.repositionNow = true;

            if (Data.listStone.Count > 2)
            {
                mStoneLine.transform.localPosition = new Vector3(0, -105, 0);
                mUnionInfo.transform.localPosition = new Vector3(0, -180, 0);
                mStoneButton.transform.localPosition = new Vector3(-261, 629, 0);
            }
            else
            {
                mStoneLine.transform.localPosition = new Vector3(0, -68.5f, 0);
                mUnionInfo.transform.localPosition = new Vector3(0, -150, 0);
                mStoneButton.transform.localPosition = new Vector3(-261, 600, 0);
            }
        }

        for (int i = 0; i < mButtons.Count; ++i)
        {
            Destroy(mButtons[i].gameObject);
        }
        mButtons.Clear();

        // One button per flag, each given data holding "type" set to the flag; its clicks come
        // back through OnClickButton.
        String[] flags = mFlags.Split('|');
        for (int i = 0; i < flags.Length; ++i)
        {
            ASObject typeData = new ASObject();
            typeData["type"] = flags[i];

			GameObject popup = AssetManager.LoadAtControls("PopupBtnItemRenderer");
			GameObject button = Instantiate(popup) as GameObject;
            button.transform.parent = mButtonGrid.transform;
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = Vector3.zero;
            
            PopupBtnItemRendererController controller = button.GetComponent<PopupBtnItemRendererController>();
            controller.Data = typeData;
            controller.eventHandler = OnClickButton;
            if (attribute && flags[i] == "Strengthen")
            {
                hasStrengthen = true;
            }

            mButtons.Add(button);
        }

		// Four or more buttons get 150-wide cells; fewer get 200.
		mButtonGrid.cellWidth = flags.Length > 3 ? 150 : 200;
		mButtonGrid.repositionNow = true;

        mStoneButton.gameObject.SetActive(hasStrengthen);

        //是否开启说探宝印按钮的提示显示
        XmlOpenConditions conditon = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        // The red dot is set only once the stone feature is open for the user. It shows when a
        // spare stone exists, the treasure has fewer stones than openCount allows and the stone
        // button is visible.
        if (conditon != null && GlobalModel.GetUser().level >= conditon.open_point)
        {
            if (mGlobalModel.isHasLeisureTreasureStone() && Data.listStone.Count < TreasureStoneHelper.openCount(Data) && hasStrengthen)
            {
                mRedDot.gameObject.SetActive(true);
            }
            else
            {
                mRedDot.gameObject.SetActive(false);
            }
        }
    }
    
 
    /// <summary>
    /// The clip height is the screen height minus 143, centred against 993. A RealHeight of 1036
    /// gives a height of 893 and y 50, so the content sits at y -34.
    /// </summary>
    private void InitView()
    {
        UIPanel content = UnityHelper.Get<UIPanel>(this.transform, "Content");
        Vector4 region = content.baseClipRegion;
        region.w = Config.RealHeight - 143;
        region.y = (993 - region.w) / 2;
        content.baseClipRegion = region;
        content.transform.localPosition = new Vector3(0, -region.y + 16, 0);
        
        UIWidget outline = UnityHelper.Get<UIWidget>(this.transform, "Outline");
        outline.height = (int)region.w;

        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        background.height = (int)Config.RealHeight;

        mUnionInfo = UnityHelper.GetObject(this.transform, "Content/UnionInfo");
        mStoneInfo = UnityHelper.GetObject(this.transform, "Content/StoneInfo");
        mStoneAttributeGrid = UnityHelper.Get<UIGrid>(mStoneInfo, "Attribute");
        mStoneAttributes = mStoneAttributeGrid.GetComponentsInChildren<UILabel>();
        mStoneLine = UnityHelper.GetSprite(mStoneInfo, "Line");

        // These stone-button parts must exist before InitComponent runs, since it sets their
        // locked or open state.
        mStoneButton = UnityHelper.GetButton(mUnionInfo, "TreasureStone");
        mShine = UnityHelper.Get<UIAnimation>(mStoneButton, "Shine");
        mOpenFlag = UnityHelper.GetObject(mStoneButton, "OpenFlag");
        mNumber = UnityHelper.Get<NumberSprite>(mStoneButton, "Number");
        mNumber.autoMakePixelPerfect = false;
        mRedDot = UnityHelper.GetSprite(mStoneButton, "RedDot");

        for (int i = 0; i < mStoneAttributes.Length; ++i)
        {
            mStoneAttributes[i].gameObject.SetActive(false);
        }
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(this.transform, "Content");
        mAttribute = UnityHelper.Get<TreasureAttribute>(content, "AttributeInfo");
        mUnion = UnityHelper.Get<TreasureUnion>(content, "UnionInfo");

        mButtonGrid = UnityHelper.Get<UIGrid>(this.transform, "Border/Bottom");
        mButtons = new List<GameObject>();

		// The treasure render is instantiated from its own prefab and placed under Content at a
		// fixed offset.
		GameObject popup = AssetManager.LoadAtControls("TreasureBodyRender");
		GameObject instance = Instantiate(popup) as GameObject;
        instance.transform.parent = content.transform;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = new Vector3(-140, 230, 0);
        
        mBodyRender = instance.GetComponent<UITreasureBodyRender>();

        UIButton close = UnityHelper.GetButton(this.transform, "Border/Top/Close");
        EventDelegate.Add(close.onClick, Close);

        UIButton question = UnityHelper.GetButton(this.transform, "Border/Top/Question");
        EventDelegate.Add(question.onClick, Question);

        // The locked or open look is decided once here, from the user's level at start; while
        // locked, the required level is shown on the button.
        XmlOpenConditions conditon = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        if (conditon != null && GlobalModel.GetUser().level < conditon.open_point)
        {
            mStoneButton.normalSprite = "stone_icon_disable";
            mOpenFlag.SetActive(true);
            mShine.gameObject.SetActive(false);
            mNumber.gameObject.SetActive(true);
            mNumber.Number = conditon.open_point.ToString();
        }
        else
        {
            mStoneButton.normalSprite = "stone_icon_normal";
            mOpenFlag.SetActive(false);
            mShine.gameObject.SetActive(true);
            mNumber.gameObject.SetActive(false);
        }
        EventDelegate.Add(mStoneButton.onClick, OnClickTreasureStone);

		//初始化本地存储
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
    }

    /// <summary>
    /// Forwards the action name with the current treasure; it runs before Close clears both.
    /// </summary>
    private void ClickHandler(string type)
    {
        if (Handler != null)
        {
            Handler(type, Data);
        }
    }

    /// <summary>
    /// While locked it only shows the condition's message. Otherwise it marks the treasure as
    /// selected for the stone module, opens that module and closes this popup.
    /// </summary>
    private void OnClickTreasureStone()
    {
        XmlOpenConditions conditon = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        if(conditon != null && GlobalModel.GetUser().level < conditon.open_point)
        {
            LabelAlert.Show(conditon.name + conditon.point_out, null);
            return;
        }

        TreasureStoneModel treasureStone = ModelManager.GetModel<TreasureStoneModel>();
        treasureStone.SelectedTreasure = Data;
        treasureStone.IsSelectedTreasure = true;
        ModuleManager.Show("TreasureStone");

        Close();
    }
 

    /// <summary>
    /// Only "ClickPopupBtn" events are handled. An unknown flag calls no handler, but the popup
    /// still closes.
    /// </summary>
    private void OnClickButton(string type, object data)
    {
        if(type == "ClickPopupBtn")
        {
            ASObject typeData = (ASObject)data;
            string t = (string)typeData["type"];

            if(t == "Replace")
            {
                ClickHandler("TreasureReplace");
            }
            else if(t == "Setdown")
            {
                ClickHandler("TreasureSetdown");
            }
            else if(t == "Strengthen")
            {
                ClickHandler("TreasureStrengthen");
            }
            else if(t == "Refine")
            {
                ClickHandler("TreasureRefine");
            }
            else if(t == "DropSearch")
            {
                ClickHandler("DropSearch");
            }
            
            Close();
        }
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, false);
    }

    /// <summary>
    /// Clears the handler and data and removes the popup; the shared instance stays set.
    /// </summary>
    public void Close()
    {
        Handler = null;
        Data = null;

        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Opens one alert for each drop description whose main_type is 3.
    /// </summary>
    private void Question()
    {
        List<XmlDropDec> dropDesc = XmlModel.GetAll<XmlDropDec>();

        for (int i = 0; i < dropDesc.Count; ++i )
        {
            if (3 == dropDesc[i].main_type)
            {
                Alert.Show(dropDesc[i].explain, string.Empty, 1u, null, null);
            }
        }
    }

	public String Flags {
		
		set {
			mFlags = value;
		
		}
	}
   
    /// <summary>
    /// Flags and Handler are set before Data and InvalidNow, so the next CommitData sees all three
    /// together.
    /// </summary>
    public static void Show(TreasureValue data, String flags, TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
			GameObject popup = AssetManager.LoadAtControls("TreasureUnionPopup");
			GameObject instance = Instantiate(popup) as GameObject;
            mInstance = instance.GetComponent<TreasureUnionPopup>();

            mInstance.Open();
        }

        mInstance.Handler = handler;
		mInstance.Flags = flags;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Closes the shared popup if one exists; otherwise it does nothing.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
