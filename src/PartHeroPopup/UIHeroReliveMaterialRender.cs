/*
 * One relive level row: shows the level, the materials parsed from a cost string, and the hero
 * itself in the last slot when required. mData is an ASObject with level, cost, self and own keys.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroReliveMaterialRender : UIItemRenderer
	{
		private UILabel mLevel;
		private UIGrid mGrid;
		private HeroReliveMaterial[] mMaterials;
		
		protected override void Start()
		{
			mLevel = UnityHelper.GetLabel(transform, "Level/Label");
			mGrid = UnityHelper.Get<UIGrid>(transform, "Materials");
			mMaterials = mGrid.GetComponentsInChildren<HeroReliveMaterial>();
			base.Start();
		}
		
		protected override void CommitData()
		{
			ASObject data = mData as ASObject;
			if (data != null)
			{
				mLevel.text = "+" + data["level"].ToString();
				string cost = data["cost"].ToString();
				string self = data["self"].ToString();
				XmlHero xmlSelf = data["own"] as XmlHero;
				
				// cost holds entries split by '|', each as type,id,count; entries with fewer than
				// three parts are skipped.
				string[] items = cost.Split(new char[]{'|'});
				for (int i = 0; i < mMaterials.Length; i++)
				{
					mMaterials[i].SetActive(false);
				}
				int m = 0;
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] != string.Empty)
					{
						string[] subs = items[i].Split(new char[]{','});
						if (subs.Length < 3)
							continue;
						int id = int.Parse(subs[1]);
						string number = subs[2];
						// Type 9 entries take no slot: m drops by one so the next entry fills this
						// index, e.g. "9,1,100|3,12,2" puts the treasure in slot 0.
						if (subs[0] == "9")
						{
							m--;
						}
						else if (subs[0] == "3")
						{
							XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(id);
							// The config's major_type, not the cost type, picks the icon atlas and
							// the click popup.
							mMaterials[i + m].SetIcon(treasure.head_icon, treasure.quality, treasure.major_type);
							mMaterials[i + m].SetNumber(number, Color.green);
							mMaterials[i + m].SetActive(true);
							mMaterials[i + m].SetItem(id, treasure.major_type);
						}
						else if (subs[0] == "6")
						{
							XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(id);
							mMaterials[i + m].SetIcon(direct.head_icon, direct.quality, direct.major_type);
							mMaterials[i + m].SetNumber(number, Color.green);
							mMaterials[i + m].SetActive(true);
							mMaterials[i + m].SetItem(id, direct.major_type);
						}
					}
				}
				
				string[] base64 = self.Split(new char[]{','});
				// When self starts with 1 and has a count, the own hero config fills the last slot
				// with that count.
				if (base64.Length > 1 && base64[0] == "1")
				{
					mMaterials[mMaterials.Length - 1].SetIcon(xmlSelf.head_icon, xmlSelf.quality, xmlSelf.major_type);
					mMaterials[mMaterials.Length - 1].SetNumber(base64[1], Color.green);
					mMaterials[mMaterials.Length - 1].SetActive(true);
					mMaterials[mMaterials.Length - 1].SetItem(xmlSelf.id, xmlSelf.major_type);
				}
				mGrid.repositionNow = true;
			}
		}
	}
}
