/*
 * Shows a single-instance popup describing one equipment item: its body render, name, level,
 * attributes, forge bonuses, the suit it belongs to with the pieces that count as owned, and a row
 * of action buttons. The static Show creates the popup on first use, then stores the item, a
 * '|'-separated flag string, the popup type and a callback before calling InvalidNow. CommitData
 * rebuilds every view from those fields, so a later Show on the open popup repaints it in place.
 * InitView and InitEvent run from Start and locate the child widgets that CommitData writes to. A
 * clicked action button turns its flag into an event name, passes it to the stored callback and
 * closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipSuitPopup : UIAutoCommitBehaviour
{
	private UIEquipBodyRender mBodyRender;

	private UILabel mName;

	private UILabel mDescription;

	private UILabel mAttribute;

	private UILabel mAttributeGrow;

	private GameObject mSuitInfo;

	private UILabel mSuitName;

	private UILabel mPart1Title;

	private UILabel mPart1Attribute1;

	private UILabel mPart1Attribute2;

	private UILabel mPart2Title;

	private UILabel mPart2Attribute1;

	private UILabel mPart2Attribute2;

	private UILabel mPart3Title;

	private UILabel mPart3Attribute1;

	private UILabel mPart3Attribute2;

	/// <summary>
	/// Suit piece slots found under SuitInfo/Parts; CommitData shows one slot per listed suit item
	/// and hides the rest.
	/// </summary>
	private UIEquipSuitItemRender[] mSuitParts;

	private GameObject mForgeInfo;

	private UILabel mForgeAttribute1;

	private UILabel mForgeAttribute2;

	private UISprite mForgeQuality;

	private UISprite mForgeLine;

	private UIButton mForgeButton;

	private UIAnimation mShine;

	private GameObject mOpenFlag;

	private NumberSprite mNumber;

	private UIGrid mButtonGrid;

	/// <summary>
	/// Action buttons built by CommitData from mFlags; they are destroyed and rebuilt on each
	/// commit, so repeated Shows do not stack buttons.
	/// </summary>
	private List<GameObject> mButtons;

	private EquipPopup.Type mType;

	/// <summary>
	/// Each '|'-separated name becomes one button, and a substring test for Strengthen also decides
	/// whether the forge button shows.
	/// </summary>
	private string mFlags;

	private EquipValue mData;

	private TypeEventHandler mHandler = null;

	public const string Replace = "Replace";

	public const string Setdown = "Setdown";

	public const string Strengthen = "Strengthen";

	public const string Forge = "Forge";

	/// <summary>
	/// Passing All gives four buttons, which narrows the grid cells to 150.
	/// </summary>
	public const string All = "Replace|Setdown|Strengthen|Forge";

	/// <summary>
	/// Back matches no case in OnClickButton, so its button only closes the popup.
	/// </summary>
	public const string None = "Back";

	public const string DropSearch = "DropSearch";

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	protected override void CommitData()
	{
		// Nothing is drawn until Show has supplied an item.
		if (mData == null)
		{
			return;
		}
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(mData.item_id);
		// The header and attribute block are filled only when the item's config is found.
		if (xmlArm != null)
		{
			mBodyRender.Data = mData;
			mName.color = ColorConfig.GetColor(xmlArm.quality);
			mName.text = xmlArm.name;
			mDescription.text = "[4a190a]" + xmlArm.info;
			mAttributeGrow.text = "[4a190a]" + EquipHelper.GetGrowAttributeString(xmlArm);
			string text = string.Empty;
			// For another player's item only the level is shown; otherwise the cap is twice the
			// user's level, so a level 40 user sees something like 35/80.
			if (mType == EquipPopup.Type.Other)
			{
				text = "[4a190a]等級: " + mData.level + "\n";
			}
			else
			{
				text = "[4a190a]等級: " + mData.level + "/" + model.User.level * 2 + "\n";
			}
			AttributeValue attribute = EquipHelper.CalculateCurrentAttribute(mData);
			text += EquipHelper.GetBaseAttributeString(attribute);
			// The second colour tag sets the forge bonus lines apart from the base attributes
			// above them.
			text += "[1e64c8]\n";
			text += EquipHelper.GetForgeAttributeString(mData);
			mAttribute.text = text;
		}
		XmlSuit xmlSuit = XmlModel.Get<XmlSuit>(xmlArm.suit);
		if (xmlSuit != null)
		{
			mSuitName.text = xmlSuit.name;
			// suit_items is a comma-separated list of item ids, and int.Parse throws on any entry
			// that is not a number.
			string[] suitItems = xmlSuit.suit_items.Split(',');
			int ownedCount = 0;
			for (int i = 0; i < mSuitParts.Length; i++)
			{
				mSuitParts[i].gameObject.SetActive(i < suitItems.Length);
				if (i >= suitItems.Length)
				{
					continue;
				}
				EquipValue equipsByHPos = model.GetEquipsByHPos(mData.hpos, int.Parse(suitItems[i]));
				// A fresh value carrying only the item id is enough for the slot to render that
				// piece.
				EquipValue equipValue = new EquipValue();
				// A piece counts as owned only on the owner's popup, and only when the model holds
				// an equip with that item id at the same hpos; for Other every piece stays unlit.
				bool owned = equipsByHPos != null && mType == EquipPopup.Type.Owner;
				equipValue.item_id = int.Parse(suitItems[i]);
				mSuitParts[i].Data = equipValue;
				mSuitParts[i].HighLight = owned;
				if (owned)
				{
					ownedCount++;
				}
			}
			// Each tier string fills that tier's two columns; see SetAttributeText for the format.
			SetAttributeText(mPart1Attribute1, mPart1Attribute2, xmlSuit.ast_attr1);
			SetAttributeText(mPart2Attribute1, mPart2Attribute2, xmlSuit.ast_attr2);
			SetAttributeText(mPart3Attribute1, mPart3Attribute2, xmlSuit.ast_attr3);
			// The tiers unlock at 2, 3 and 4 owned pieces: with 3 owned, the first two tiers are
			// coloured and the third stays gray.
			SetAttributeColor(mPart1Title, mPart1Attribute1, mPart1Attribute2, ownedCount >= 2);
			SetAttributeColor(mPart2Title, mPart2Attribute1, mPart2Attribute2, ownedCount >= 3);
			SetAttributeColor(mPart3Title, mPart3Attribute1, mPart3Attribute2, ownedCount >= 4);
		}
		// Old buttons are removed before the flags are rebuilt below; without this step each
		// commit would add another row.
		for (int j = 0; j < mButtons.Count; j++)
		{
			UnityEngine.Object.Destroy(mButtons[j].gameObject);
		}
		mButtons.Clear();
		// Unforged items hide the forge block and move the suit block up to the origin.
		if (mData.evolve_lv <= 0)
		{
			mSuitInfo.transform.localPosition = Vector3.zero;
			mForgeInfo.SetActive(false);
		}
		else
		{
			mForgeInfo.SetActive(true);
			// Only positive evolve bonuses get an entry; each key is a display label with its
			// colon, and the value is appended right after it.
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			if (mData.evolve_show.hp_area > 0)
			{
				dictionary.Add("生命:", mData.evolve_show.hp_area);
			}
			if (mData.evolve_show.attack_area > 0)
			{
				dictionary.Add("攻擊力:", mData.evolve_show.attack_area);
			}
			if (mData.evolve_show.phy_attack > 0)
			{
				dictionary.Add("物理攻擊力:", mData.evolve_show.phy_attack);
			}
			if (mData.evolve_show.mag_attack > 0)
			{
				dictionary.Add("法術攻擊力:", mData.evolve_show.mag_attack);
			}
			if (mData.evolve_show.def_area > 0)
			{
				dictionary.Add("防禦:", mData.evolve_show.def_area);
			}
			if (mData.evolve_show.phy_def > 0)
			{
				dictionary.Add("物理防禦:", mData.evolve_show.phy_def);
			}
			if (mData.evolve_show.mag_def > 0)
			{
				dictionary.Add("法術防禦:", mData.evolve_show.mag_def);
			}
			if (mData.evolve_show.final_hurt > 0)
			{
				dictionary.Add("最終傷害:", mData.evolve_show.final_hurt);
			}
			if (mData.evolve_show.final_avoid > 0)
			{
				dictionary.Add("最終免傷:", mData.evolve_show.final_avoid);
			}
			// Entries alternate between columns: the first, third and fifth go to the left, the
			// second and fourth to the right, each column separated by newlines.
			int index = 0;
			string leftText = string.Empty;
			string rightText = string.Empty;
			foreach (KeyValuePair<string, int> item in dictionary)
			{
				if (index % 2 == 0)
				{
					if (leftText != string.Empty)
					{
						leftText += "\n";
					}
					leftText = leftText + item.Key + item.Value;
				}
				else
				{
					if (rightText != string.Empty)
					{
						rightText += "\n";
					}
					rightText = rightText + item.Key + item.Value;
				}
				index++;
			}
			mForgeAttribute1.text = leftText;
			mForgeAttribute2.text = rightText;
			// The sprite name is built from the forge level, for example evolve_3.
			mForgeQuality.spriteName = "evolve_" + mData.evolve_lv;
			// Both blocks are pushed down by the left column's height: at height 60 the line sits
			// at -83 and the suit block at -174.
			mForgeLine.transform.localPosition = new Vector3(0f, (0f - mForgeAttribute1.height) - 23f);
			mSuitInfo.transform.localPosition = new Vector3(0f, (0f - mForgeAttribute1.height) - 114f);
		}
		// One button per flag, in order; a flag string of just Back gives a single close-only
		// button.
		string[] flags = mFlags.Split('|');
		for (int k = 0; k < flags.Length; k++)
		{
			ASObject aSObject = new ASObject();
			aSObject["type"] = flags[k];
			// The red dot mirrors isWash of the equip looked up by etid; it is left out when etid
			// is 0 or no equip is found.
			if (mData.etid != 0)
			{
				EquipValue equipByTID = model.GetEquipByTID(mData.etid);
				if (equipByTID != null)
				{
					aSObject["reddot"] = equipByTID.isWash;
				}
			}
			UnityEngine.Object original = AssetManager.LoadAtControls("PopupBtnItemRenderer");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			gameObject.transform.parent = mButtonGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			PopupBtnItemRendererController component = gameObject.GetComponent<PopupBtnItemRendererController>();
			component.Data = aSObject;
			component.eventHandler = OnClickButton;
			mButtons.Add(gameObject);
		}
		// IndexOf is a substring test on the whole flag string, so the forge button needs the
		// Strengthen action and a forgeable item with evolve_id above 0.
		bool active = mFlags.IndexOf("Strengthen") != -1 && xmlArm.evolve_id > 0;
		mForgeButton.gameObject.SetActive(active);
		// Up to three buttons get wide 200 cells; four or more use 150 so the row fits.
		if (flags.Length <= 3)
		{
			mButtonGrid.cellWidth = 200f;
		}
		else
		{
			mButtonGrid.cellWidth = 150f;
		}
		mButtonGrid.repositionNow = true;
	}

	private void InitView()
	{
		UIPanel uIPanel = UnityHelper.Get<UIPanel>(base.transform, "Content");
		Vector4 vector = uIPanel.baseClipRegion;
		// Visible height is RealHeight minus 143, and the centre is offset so the top edge stays
		// at 496.5: RealHeight 1136 gives height 993, centre 0 and panel y 16; RealHeight 1280
		// gives height 1137, centre -72 and panel y 88.
		vector.w = Config.RealHeight - 143f;
		vector.y = (993f - vector.w) / 2f;
		uIPanel.baseClipRegion = vector;
		uIPanel.transform.localPosition = new Vector3(0f, 0f - vector.y + 16f, 0f);
		UIWidget uIWidget = UnityHelper.Get<UIWidget>(base.transform, "Outline");
		uIWidget.height = (int)vector.w;
		UISprite sprite = UnityHelper.GetSprite(base.transform, "Background");
		sprite.height = (int)Config.RealHeight;
		GameObject equipInfo = UnityHelper.GetObject(uIPanel, "EquipInfo");
		mName = UnityHelper.GetLabel(equipInfo, "Name");
		mDescription = UnityHelper.GetLabel(equipInfo, "Description/Label");
		mAttribute = UnityHelper.GetLabel(equipInfo, "Attribute/Label");
		mAttributeGrow = UnityHelper.GetLabel(equipInfo, "AttributeGrow/Label");
		mForgeButton = UnityHelper.GetButton(equipInfo, "Forge");
		mShine = UnityHelper.Get<UIAnimation>(mForgeButton, "Shine");
		// The body render is instantiated from a prefab and parented under the clipped panel, so
		// it scrolls with the content.
		UnityEngine.Object original = AssetManager.LoadAtControls("EquipBodyRender");
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.transform.parent = uIPanel.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(-135f, 260f, 0f);
		mBodyRender = gameObject.GetComponent<UIEquipBodyRender>();
		mSuitInfo = UnityHelper.GetObject(uIPanel, "SuitInfo");
		mSuitName = UnityHelper.GetLabel(mSuitInfo, "Name");
		mPart1Title = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Title");
		mPart1Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Value1");
		mPart1Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Value2");
		mPart2Title = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Title");
		mPart2Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Value1");
		mPart2Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Value2");
		mPart3Title = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Title");
		mPart3Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Value1");
		mPart3Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Value2");
		mForgeInfo = UnityHelper.GetObject(uIPanel, "ForgeInfo");
		mForgeAttribute1 = UnityHelper.GetLabel(mForgeInfo, "Attribute/Value1");
		mForgeAttribute2 = UnityHelper.GetLabel(mForgeInfo, "Attribute/Value2");
		mForgeQuality = UnityHelper.GetSprite(mForgeInfo, "Attribute/Quality");
		mForgeLine = UnityHelper.GetSprite(mForgeInfo, "Attribute/Line");
		GameObject parts = UnityHelper.GetObject(mSuitInfo, "Parts");
		// Slot i shows suit_items[i], so slots are filled in the order they sit in the hierarchy.
		mSuitParts = parts.GetComponentsInChildren<UIEquipSuitItemRender>();
		mOpenFlag = UnityHelper.GetObject(mForgeButton, "OpenFlag");
		mNumber = UnityHelper.Get<NumberSprite>(mForgeButton, "Number");
		mNumber.autoMakePixelPerfect = false;
	}

	private void InitEvent()
	{
		// CommitData uses mButtons and mButtonGrid, and both are set here.
		mButtons = new List<GameObject>();
		mButtonGrid = UnityHelper.Get<UIGrid>(base.transform, "Border/Bottom");
		UIButton button = UnityHelper.GetButton(base.transform, "Border/Top/Close");
		EventDelegate.Add(button.onClick, Close);
		EventDelegate.Add(mForgeButton.onClick, OnClickForge);
		UIButton button2 = UnityHelper.GetButton(base.transform, "Border/Top/Question");
		EventDelegate.Add(button2.onClick, Question);
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
		// Below the ForgeEquip open level the forge button shows a disabled sprite, a lock flag
		// and the unlock level; OnClickForge repeats the check on click.
		if (xmlOpenConditions != null && GlobalModel.GetUser().level < xmlOpenConditions.open_point)
		{
			mForgeButton.normalSprite = "forge_icon_disable";
			mOpenFlag.SetActive(true);
			mShine.gameObject.SetActive(false);
			mNumber.gameObject.SetActive(true);
			mNumber.Number = xmlOpenConditions.open_point.ToString();
		}
		else
		{
			mForgeButton.normalSprite = "forge_icon_normal";
			mOpenFlag.SetActive(false);
			mShine.gameObject.SetActive(true);
			mNumber.gameObject.SetActive(false);
		}
	}

	private void SetAttributeText(UILabel attribute1, UILabel attribute2, string value)
	{
		// value holds '|'-separated key,amount pairs; pair i goes left when i is even, else right,
		// so 'a,5|b,8|c,2' puts a and c on the left and b on the right, each under its display
		// name. Pairs without a comma or with an unknown key are skipped, but they still use up
		// their index.
		string[] array = value.Split('|');
		string text = string.Empty;
		string text2 = string.Empty;
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = array[i].Split(',');
			if (array2.Length <= 1)
			{
				continue;
			}
			XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(array2[0]);
			if (xmlNumericBaseCell != null)
			{
				if (i % 2 == 0)
				{
					text = text + xmlNumericBaseCell.display + ": " + array2[1] + "\n";
				}
				else
				{
					text2 = text2 + xmlNumericBaseCell.display + ": " + array2[1] + "\n";
				}
			}
		}
		attribute1.text = text;
		attribute2.text = text2;
	}

	private void SetAttributeColor(UILabel title, UILabel attribute1, UILabel attribute2, bool open)
	{
		// An open tier gets a green outlined title and coloured values; a closed one is all gray
		// with no outline.
		if (open)
		{
			title.effectStyle = UILabel.Effect.Outline;
			title.color = ColorConfig.Green;
			attribute1.color = ColorConfig.Minium;
			attribute2.color = ColorConfig.Minium;
		}
		else
		{
			title.effectStyle = UILabel.Effect.None;
			title.color = ColorConfig.Gray;
			attribute1.color = ColorConfig.Gray;
			attribute2.color = ColorConfig.Gray;
		}
	}

	private void HandlerClick(string type)
	{
		// The callback receives the event name and the current item; nothing happens once Close
		// has cleared the handler.
		if (mHandler != null)
		{
			mHandler(type, mData);
		}
	}

	private void OnClickForge()
	{
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
		// When the unlock level is met, the item is handed to the forge model, the forge module
		// opens and this popup closes.
		if (xmlOpenConditions != null && GlobalModel.GetUser().level < xmlOpenConditions.open_point)
		{
			LabelAlert.Show(xmlOpenConditions.name + xmlOpenConditions.point_out);
		}
		else
		{
			ForgeEquipModel model = ModelManager.GetModel<ForgeEquipModel>();
			model.SelectedEquip = mData;
			model.IsSelectedEquip = true;
			ModuleManager.Show("ForgeEquip");
			Close();
		}
	}

	public void OnClickButton(string type, object data)
	{
		// Only ClickPopupBtn events act, and every such click closes the popup after the mapped
		// callback, including flags with no case.
		if (type == "ClickPopupBtn")
		{
			ASObject aSObject = (ASObject)data;
			string text = (string)aSObject["type"];
			switch (text)
			{
			case "Replace":
				HandlerClick("EquipReplace");
				break;
			case "Setdown":
				HandlerClick("EquipSetdown");
				break;
			case "Strengthen":
				HandlerClick("EquipStrengthen");
				break;
			case "Forge":
				HandlerClick("EquipForce");
				break;
			case "DropSearch":
				HandlerClick("DropSearch");
				break;
			}
			Close();
		}
	}

	private void Open()
	{
		PopupManager.AddPopup(base.gameObject, true, true);
	}

	public void Close()
	{
		// Clearing mInstance lets the next Show build a fresh popup, and clearing the handler
		// stops further callbacks to the caller.
		mHandler = null;
		mData = null;
		mInstance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Question()
	{
		// Shows one alert for each XmlDropDec entry with main_type 1.
		foreach (XmlDropDec item in XmlModel.GetAll<XmlDropDec>())
		{
			if (item.main_type == 1)
			{
				Alert.Show(item.explain);
			}
		}
	}

	/// <summary>
	/// The one open popup, shared by Show, Hide and Close.
	/// </summary>
	private static EquipSuitPopup mInstance = null;

	public static void Show(EquipValue value, string flags, TypeEventHandler handler, EquipPopup.Type type)
	{
		// An open popup is reused, so a second Show replaces its item, flags and callback and
		// refreshes in place.
		if (mInstance == null)
		{
			UnityEngine.Object original = AssetManager.LoadAtControls("EquipSuitPopup");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			mInstance = gameObject.GetComponent<EquipSuitPopup>();
			mInstance.Open();
		}
		mInstance.mHandler = handler;
		mInstance.mFlags = flags;
		mInstance.mType = type;
		mInstance.mData = value;
		mInstance.InvalidNow();
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
}
