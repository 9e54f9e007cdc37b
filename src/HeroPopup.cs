/*
 * Single-instance popup describing one hero: body render, attributes, skills, union bonuses, awake
 * skills, description, an awake button and a row of action buttons built from a '|'-separated flag
 * string. Show stores the hero, the flags, a callback and the popup type, plus precomputed
 * attributes and active union ids for another player's hero, then calls InvalidNow. CommitData
 * fills each part from those fields. InitView and InitEvent run from Start to find the widgets and
 * wire the close, help and awake buttons. A clicked action becomes a Hero-prefixed event name for
 * the callback and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroPopup : UIAutoCommitBehaviour
{
	public enum Type
	{
		/// <summary>
		/// Owner computes attributes locally; Other uses the values passed to Show.
		/// </summary>
		Owner,
		Other
	}

	private UIHeroBodyRender mBodyRender;

	private PartHeroPopup.HeroAttribute mAttribute;

	private PartHeroPopup.HeroSkill mSkill;

	private PartHeroPopup.HeroUnion mUnion;

	private PartHeroPopup.HeroAwakeSkill mAwakeSkill;

	private PartHeroPopup.HeroDescription mDescription;

	private AwakeHeroSkillDesc mAwakeHeroSkill;

	private UIButton mBtnAwake;

	private UIAnimation mShine;

	private GameObject mOpenFlag;

	private NumberSprite mNumber;

	private UIGrid mButtonGrid;

	private List<GameObject> mButtons;

	private UIButton mQuestionButton;

	private HeroPopup.Type mType;

	private TypeEventHandler Handler = null;

	private string mFlags;

	private HeroValue mData;

	/// <summary>
	/// Attributes shown instead of a local calculation when the type is Other.
	/// </summary>
	private AttributeValue mAttData;

	/// <summary>
	/// Union ids that are active on another player's hero; each listed union is marked active and
	/// the rest inactive.
	/// </summary>
	private List<int> mUnionData;

	public const string Replace = "Replace";

	public const string Relive = "Relive";

	public const string Strengthen = "Strengthen";

	public const string Back = "Back";

	public const string Setdown = "Setdown";

	/// <summary>
	/// Default flag set of both Show overloads, giving three buttons.
	/// </summary>
	public const string Normal = "Replace|Strengthen|Relive";

	public const string DropSearch = "DropSearch";

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		UIPanel uIPanel = UnityHelper.Get<UIPanel>(base.transform, "Panel");
		Vector4 vector = uIPanel.baseClipRegion;
		// Same fitting as the equip popup, using 124 and 1012: RealHeight 1136 gives clip height
		// 1012, centre 0 and panel y 16, with the clip top fixed at 506.
		vector.w = Config.RealHeight - 124f;
		vector.y = (1012f - vector.w) / 2f;
		uIPanel.baseClipRegion = vector;
		uIPanel.transform.localPosition = new Vector3(0f, 0f - vector.y + 16f, 0f);
		UIWidget uIWidget = UnityHelper.Get<UIWidget>(base.transform, "Outline");
		uIWidget.height = (int)vector.w;
		UIListScrollView component = uIPanel.GetComponent<UIListScrollView>();
		component.BoundsMax = new Vector3(0f, 496.5f);
		UISprite sprite = UnityHelper.GetSprite(base.transform, "Background");
		sprite.height = (int)Config.RealHeight;
		mAttribute = UnityHelper.Get<PartHeroPopup.HeroAttribute>(uIPanel, "HeroInfo");
		mSkill = UnityHelper.Get<PartHeroPopup.HeroSkill>(uIPanel, "LayoutBox/Skill");
		mUnion = UnityHelper.Get<PartHeroPopup.HeroUnion>(uIPanel, "LayoutBox/Union");
		mAwakeSkill = UnityHelper.Get<PartHeroPopup.HeroAwakeSkill>(uIPanel, "LayoutBox/AwakeSkill");
		mDescription = UnityHelper.Get<PartHeroPopup.HeroDescription>(uIPanel, "LayoutBox/Description");
		mButtonGrid = UnityHelper.Get<UIGrid>(base.transform, "Border/Bottom");
		mButtons = new List<GameObject>();
		UnityEngine.Object original = AssetManager.LoadAtControls("HeroBodyRender");
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.transform.parent = uIPanel.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(-135f, 263f, 0f);
		mBodyRender = gameObject.GetComponent<UIHeroBodyRender>();
		// Hidden until CommitData finds an awaken skill on the hero.
		mAwakeHeroSkill = UnityHelper.Get<AwakeHeroSkillDesc>(uIPanel, "LayoutBox/AwakeHeroSkill");
		mAwakeHeroSkill.gameObject.SetActive(false);
		mBtnAwake = UnityHelper.GetButton(uIPanel, "BtnAwake");
		mShine = UnityHelper.Get<UIAnimation>(mBtnAwake, "Shine");
		mOpenFlag = UnityHelper.GetObject(mBtnAwake, "OpenFlag");
		mNumber = UnityHelper.Get<NumberSprite>(mBtnAwake, "Number");
		mNumber.autoMakePixelPerfect = false;
	}

	private void InitEvent()
	{
		UIButton button = UnityHelper.GetButton(base.transform, "Border/Top/Close");
		EventDelegate.Add(button.onClick, Close);
		mQuestionButton = UnityHelper.GetButton(base.transform, "Border/Top/Question");
		EventDelegate.Add(mQuestionButton.onClick, Question);
		EventDelegate.Add(mBtnAwake.onClick, OnClickAwake);
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("Awake");
		// Below the Awake open level the button shows a disabled sprite, a lock flag and the
		// unlock level instead of the shine.
		if (xmlOpenConditions != null && GlobalModel.GetUser().level < xmlOpenConditions.open_point)
		{
			mBtnAwake.normalSprite = "awake_icon_disable";
			mOpenFlag.SetActive(true);
			mShine.gameObject.SetActive(false);
			mNumber.gameObject.SetActive(true);
			mNumber.Number = xmlOpenConditions.open_point.ToString();
		}
		else
		{
			mBtnAwake.normalSprite = "awake_icon";
			mOpenFlag.SetActive(false);
			mShine.gameObject.SetActive(true);
			mNumber.gameObject.SetActive(false);
		}
	}

	private void OnClickAwake()
	{
		XmlOpenConditions xmlOpenConditions = XmlModel.Get<XmlOpenConditions>("Awake");
		if (xmlOpenConditions != null && GlobalModel.GetUser().level < xmlOpenConditions.open_point)
		{
			LabelAlert.Show(xmlOpenConditions.name + xmlOpenConditions.point_out);
			return;
		}
		// Awakening also needs hero level 70, relive level 5 and qua 5; if any one falls short,
		// the requirement text shows and the method stops.
		if (mData.hero_level < 70 || mData.relive_level < 5 || mData.qua < 5)
		{
			LabelAlert.Show("5星夥伴，且達到70級以及進階+5才可進行覺醒");
			return;
		}
		// The hero's htid is handed to the awake model before the module opens.
		IAwakeModel awakeModel = ModelManager.GetModel("AwakeModel") as IAwakeModel;
		awakeModel.HeroTid = mData.htid;
		ModuleManager.Show("Awake");
		Close();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero_id);
			// Union activity is resolved here for the owner; for Other with a union list it is
			// overwritten below from mUnionData.
			List<UnionValue> heroUnions = HeroHelper.GetHeroUnions(mData, mType == HeroPopup.Type.Owner);
			List<AwakeSkillValue> heroAwakeSkills = HeroHelper.GetHeroAwakeSkills(mData.hero_id, mData.relive_level);
			// For Other the attribute block shows mAttData as given, which is null when Show
			// received no att.
			AttributeValue attributeValue = ((mType != HeroPopup.Type.Other) ? HeroHelper.CalculateAttribute(mData) : mAttData);
			// Awake visibility set here is further gated at the end by the Config.Awaken global
			// switch.
			bool active = (mFlags.IndexOf("Replace") != -1 && xmlHero.quality >= 5) || mData.is_on == 1;
			// The button shows for a quality 5 hero when the flags offer Replace (a substring
			// test), or for any hero with is_on 1.
			mBtnAwake.gameObject.SetActive(active);
			// With a union list, another player's hero never shows the awake button, and with
			// unions 3 and 9 only the unions with those ids are marked active.
			if (mType == HeroPopup.Type.Other && mUnionData != null)
			{
				mBtnAwake.gameObject.SetActive(false);
				for (int i = 0; i < heroUnions.Count; i++)
				{
					heroUnions[i].isActive = mUnionData.IndexOf(heroUnions[i].id) != -1;
				}
			}
			mAttribute.Attribute = attributeValue;
			mAttribute.Data = mData;
			mBodyRender.Data = mData;
			ASObject aSObject = new ASObject();
			aSObject["skillid"] = xmlHero.normalskill_id;
			aSObject["heroData"] = mData;
			ASObject aSObject2 = new ASObject();
			aSObject2["skillid"] = xmlHero.rageskill_id;
			aSObject2["heroData"] = mData;
			mSkill.SetSkill(aSObject, aSObject2);
			mUnion.DataProvider = heroUnions;
			mAwakeSkill.DataProvider = heroAwakeSkills;
			mDescription.SetDesc(xmlHero.info);
			// The awaken skill panel is shown and filled only when the hero has an awaken skill.
			if (mData.awaken_skill != null)
			{
				mAwakeHeroSkill.gameObject.SetActive(true);
				mAwakeHeroSkill.Data = mData.awaken_skill;
			}
			// The help button is hidden for heroes at hpos 1.
			mQuestionButton.gameObject.SetActive(mData.hpos != 1);
		}
		// Buttons are rebuilt even when mData is null, so mFlags must already be set; each flag
		// gives one button, in order.
		for (int j = 0; j < mButtons.Count; j++)
		{
			UnityEngine.Object.Destroy(mButtons[j].gameObject);
		}
		mButtons.Clear();
		string[] flags = mFlags.Split('|');
		for (int k = 0; k < flags.Length; k++)
		{
			ASObject aSObject3 = new ASObject();
			aSObject3["type"] = flags[k];
			UnityEngine.Object original = AssetManager.LoadAtControls("PopupBtnItemRenderer");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			gameObject.transform.parent = mButtonGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			PopupBtnItemRendererController component = gameObject.GetComponent<PopupBtnItemRendererController>();
			component.Data = aSObject3;
			component.eventHandler = OnClickButton;
			mButtons.Add(gameObject);
		}
		mButtonGrid.repositionNow = true;
		mBtnAwake.gameObject.SetActive(mBtnAwake.gameObject.activeSelf && Config.Awaken);
	}

	private void HandlerClick(string type)
	{
		if (Handler != null)
		{
			Handler(type, mData);
		}
	}

	private void OnClickButton(string type, object data)
	{
		// Only ClickPopupBtn acts; Back and any unmatched flag just close the popup.
		if (type == "ClickPopupBtn")
		{
			ASObject aSObject = (ASObject)data;
			string text = (string)aSObject["type"];
			switch (text)
			{
			case "Replace":
				HandlerClick("HeroReplace");
				break;
			case "Relive":
				HandlerClick("HeroRelive");
				break;
			case "Strengthen":
				HandlerClick("HeroStrengthen");
				break;
			case "Setdown":
				HandlerClick("HeroSetdown");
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
		PopupManager.AddPopup(base.gameObject, true, false);
	}

	private void Close()
	{
		// Clearing mInstance makes the next Show create a new popup; removal goes through
		// PopupManager.
		Handler = null;
		mData = null;
		mInstance = null;
		PopupManager.RemovePopup(base.gameObject);
	}

	private void Question()
	{
		foreach (XmlDropDec item in XmlModel.GetAll<XmlDropDec>())
		{
			// Shows one alert for each XmlDropDec entry with main_type 7.
			if (item.main_type == 7)
			{
				Alert.Show(item.explain);
			}
		}
	}

	private static HeroPopup mInstance = null;

	public static void Show(HeroValue value, string flags = "Replace|Strengthen|Relive", TypeEventHandler handler = null, HeroPopup.Type type = HeroPopup.Type.Owner, AttributeValue att = null, List<int> unions = null)
	{
		// An open popup is reused and every stored field is overwritten, so omitted arguments
		// reset att and unions to null.
		if (mInstance == null)
		{
			UnityEngine.Object original = AssetManager.LoadAtControls("HeroPopup");
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			mInstance = gameObject.GetComponent<HeroPopup>();
			mInstance.Open();
		}
		mInstance.Handler = handler;
		mInstance.mFlags = flags;
		mInstance.mAttData = att;
		mInstance.mUnionData = unions;
		mInstance.mData = value;
		mInstance.mType = type;
		mInstance.InvalidNow();
	}

	public static void Show(XmlHero xml, string flags = "Replace|Strengthen|Relive", TypeEventHandler handler = null, HeroPopup.Type type = HeroPopup.Type.Owner, AttributeValue att = null, List<int> unions = null)
	{
		if (xml != null)
		{
			// Builds a bare HeroValue holding only the config id and relive level 0; a null config
			// shows nothing.
			HeroValue heroValue = new HeroValue();
			heroValue.hero_id = xml.id;
			heroValue.relive_level = 0;
			Show(heroValue, flags, handler, type, att, unions);
		}
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
}
