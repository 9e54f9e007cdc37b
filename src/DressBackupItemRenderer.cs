/*
 * Renders one spare accessory in a list. CommitData looks up the accessory's config by item_id,
 * sets frame and icon sprites by quality, fills the name, level and grade labels, and builds two
 * stat summaries from base values plus growth times level. Clicking the setup button or the icon
 * passes the row's data to eventHandler with an action string, and nothing happens when no handler
 * is set.
 */
using UnityEngine;

/// <summary>
/// 飾品備用列表渲染
/// </summary>
public class DressBackupItemRenderer : UIItemRenderer
{
	private UISprite mColor;

	private UISprite mBorder;

	private UISprite mIcon;

	private UILabel mName;

	private UILabel mLevel;

	private UILabel mQualification;

	private UILabel mQuality;

	private UILabel mAttribute1;

	private UILabel mAttribute2;

	private UIButton mSetup;

	protected override void Start()
	{
		mColor = UnityHelper.GetSprite (transform, "Item/Color");
		mBorder = UnityHelper.GetSprite (transform, "Item/Border");
		mIcon = UnityHelper.GetSprite (transform, "Item/Icon");
		mName = UnityHelper.GetLabel (transform, "Name");
		mLevel = UnityHelper.GetLabel (transform, "Level/Label");
		mQualification = UnityHelper.GetLabel (transform, "Qualification/Label");
		mQuality = UnityHelper.GetLabel (transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel (transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel (transform, "Attribute/Label2");
		mSetup = UnityHelper.GetButton (transform, "Setup");
		
		EventDelegate.Add (mSetup.onClick, OnClickSetup);
		UIEventListener.Get (mIcon.gameObject).onClick = OnClickDress;
		
		base.Start ();
	}
	
	protected override void CommitData()
	{
		EquipDressValue value = mData as EquipDressValue;
		// Data of another type, or an unknown item_id, leaves the previous display in place.
		if (value != null)
		{
			XmlDress xmlDress = XmlModel.Get<XmlDress>(value.item_id);
			if(xmlDress == null)
			{
				return;
			}

			mColor.spriteName = "frame_color_" + xmlDress.quality;
			mBorder.spriteName = "item_frame_" + xmlDress.quality;
			mIcon.spriteName = xmlDress.head_icon;

			mName.text = xmlDress.name;
			mName.color = ColorConfig.GetColor(xmlDress.quality);


			mLevel.text = value.level.ToString();
			mQualification.text = xmlDress.qualifications.ToString();
			mQuality.text = xmlDress.quality.ToString();

			mAttribute1.text = GetAttribute1(value);
			mAttribute2.text = GetAttribute2(value);
		}
	}

	private string GetAttribute1(EquipDressValue value)
	{
		XmlDress xml = XmlModel.Get<XmlDress>(value.item_id);
		string str = string.Empty;
		if (xml == null)
		{
			return str;
		}
		// Each stat is its base plus growth times level, truncated toward zero, so base 100,
		// growth "2.5" and level 3 give 107. Growth values are strings, and a non-numeric one
		// throws.
		int hp = (int)(xml.base_hp + float.Parse(xml.grow_hp)*value.level);
		int attack = (int)(xml.base_attack + float.Parse(xml.grow_attack)*value.level);
		int physical = (int)(xml.base_physical_defend + float.Parse(xml.grow_physical_defend)*value.level);

		// Zero stats are left out. Later lines begin with a newline, so when hp is zero the text
		// starts with one.
		if (hp != 0)
		{
			str += "生命: +" + hp;
		}

		if (attack != 0)
		{
			str += "\n攻擊: +" + attack;
		}

		if (physical != 0)
		{
			str += "\n物防: +" + physical;
		}

		return str;
	}

	private string GetAttribute2(EquipDressValue value)
	{
		XmlDress xml = XmlModel.Get<XmlDress>(value.item_id);
		string str = string.Empty;

		if (xml == null)
		{
			return str;
		}

		// Uses the same formula and zero-skipping as GetAttribute1, for the second group of stats.
		int magic = (int)(xml.base_magic_defend + float.Parse(xml.grow_magic_defend)*value.level);
		int damage = (int)(xml.base_final_damage + float.Parse(xml.grow_final_damage)*value.level);
		int immune = (int)(xml.base_final_immune + float.Parse(xml.grow_final_immune)*value.level);
		if (magic != 0)
		{
			str += "法防: +" + magic;
		}
		
		if (damage != 0)
		{
			str += "\n最終傷害: +" + damage;
		}
		
		if (immune != 0)
		{
			str += "\n最終免傷: +" + immune;
		}

		return str;
	}
	
	private void OnClickSetup()
	{
		if (eventHandler != null)
		{
			eventHandler.Invoke("SetupDress", mData);
		}
	}

	private void OnClickDress(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler.Invoke("ShowDress", mData);
		}
	}
}
