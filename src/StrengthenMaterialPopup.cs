using System.Collections;

using UnityEngine;

/// <summary>
/// Picker for strengthen materials. For a hero it lists the heroes that can be fed to it, for a
/// treasure the treasures; up to five may be checked. Confirm hands the chosen values to the
/// handler and closes the picker.
/// </summary>
public class StrengthenMaterialPopup : UIAutoCommitBehaviour
{
	private static StrengthenMaterialPopup mInstance = null;

	/// <summary>
	/// Same as the material slots of the strengthen popups.
	/// </summary>
	private const int MAX_COUNT = 5;

	UIListContent mListContent;
	UILabel mSelectLabel;
	UIButton mBack;
	UIButton mConfirm;

	EventHandler Handler;

	object mData;
	ArrayList mSelectItems;

	protected override void Start()
	{
		InitView();
		InitEvent();

		base.Start();
	}

	/// <summary>
	/// Rows start checked when their value is already in the selection passed to Show.
	/// </summary>
	protected override void CommitData()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		ListCollection dataProvider = new ListCollection();
		if (mData is HeroValue)
		{
			HeroValue hero = mData as HeroValue;
			foreach (HeroValue value in model.GetAllMaterialHeros(hero.htid))
			{
				HeroCheckValue check = new HeroCheckValue();
				check.hero = value;
				check.isSelected = mSelectItems.IndexOf(value) != -1;
				dataProvider.Add(check);
			}
			mListContent.ItemRenderer = AssetManager.LoadAtControls("HeroMaterialItemRenderer");
		}
		else if (mData is TreasureValue)
		{
			TreasureValue treasure = mData as TreasureValue;
			XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
			foreach (TreasureValue value in model.GetAllMaterialTreasures(xml.minor_type, treasure.etid))
			{
				TreasureCheckValue check = new TreasureCheckValue();
				check.treasure = value;
				check.isSelected = mSelectItems.IndexOf(value) != -1;
				dataProvider.Add(check);
			}
			mListContent.ItemRenderer = AssetManager.LoadAtControls("TreasureMaterialItemRenderer");
		}
		mListContent.DataProvider = dataProvider;
		UpdateText();
	}

	void InitView()
	{
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 area = panel.baseClipRegion;
		area.w = Config.RealHeight - 104 * 4;
		area.y = -area.w / 2;
		panel.baseClipRegion = area;

		mListContent = UnityHelper.Get<UIListContent>(panel, "ListContent");
		mSelectLabel = UnityHelper.GetLabel(transform, "Bottom/Select/Label");
		mBack = UnityHelper.GetButton(transform, "Top/Back");
		mConfirm = UnityHelper.GetButton(transform, "Bottom/Confirm");
	}

	void InitEvent()
	{
		EventDelegate.Add(mBack.onClick, OnBack);
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		mListContent.eventHandler = OnListTrigger;
	}

	void OnBack()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		if (Handler != null)
		{
			Handler(mSelectItems);
		}
		Close();
	}

	/// <summary>
	/// A sixth check is refused: the row is unchecked again and redrawn.
	/// </summary>
	void OnListTrigger(string type, object data)
	{
		if (type == "Change")
		{
			object value;
			bool isSelected;
			if (data is HeroCheckValue)
			{
				value = (data as HeroCheckValue).hero;
				isSelected = (data as HeroCheckValue).isSelected;
			}
			else
			{
				value = (data as TreasureCheckValue).treasure;
				isSelected = (data as TreasureCheckValue).isSelected;
			}

			if (isSelected)
			{
				if (mSelectItems.IndexOf(value) == -1)
				{
					if (mSelectItems.Count >= MAX_COUNT)
					{
						LabelAlert.Show("最多隻能選擇" + MAX_COUNT + "個材料");
						if (data is HeroCheckValue)
						{
							(data as HeroCheckValue).isSelected = false;
						}
						else
						{
							(data as TreasureCheckValue).isSelected = false;
						}
						mListContent.DataProvider.UpdateItem(data);
						return;
					}
					mSelectItems.Add(value);
				}
			}
			else
			{
				mSelectItems.Remove(value);
			}
			UpdateText();
		}
	}

	void UpdateText()
	{
		mSelectLabel.text = mSelectItems.Count + "/" + MAX_COUNT;
	}

	void Open()
	{
		PopupManager.AddPopup(gameObject, true, false, null);
	}

	void Close()
	{
		Handler = null;
		mSelectItems = null;
		mData = null;
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}

	/// <summary>
	/// data is the hero or treasure being strengthened; selectItems, which may be null, is copied,
	/// so the caller's list only changes through the handler.
	/// </summary>
	public static void Show(object data, ArrayList selectItems, EventHandler handler)
	{
		if (mInstance == null)
		{
			GameObject asset = AssetManager.LoadAtControls("StrengthenMaterialPopup");
			GameObject go = Instantiate(asset);
			mInstance = go.GetComponent<StrengthenMaterialPopup>();
			mInstance.Open();
		}
		mInstance.Handler = handler;
		mInstance.mData = data;
		mInstance.mSelectItems = selectItems == null ? new ArrayList() : new ArrayList(selectItems);
		mInstance.InvalidNow();
	}
}
