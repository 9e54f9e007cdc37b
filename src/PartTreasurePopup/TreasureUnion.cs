/*
 * Builds the list of heroes tied to a treasure's unions from a comma-separated id string. Most ids
 * are matched against each hero config's union_id_group. Four listed ids instead add a copy of the
 * player's own hero carrying the user's nickname. The renderer pool is resized to the total,
 * player entries go first and the rest follow HeroQualityComparer order. Each row's flag shows
 * whether the hero is in the formation or only owned.
 */
using System.Collections.Generic;

using UnityEngine;

namespace PartTreasurePopup
{
	/// <summary>
	/// Orders heroes by quality descending, then by id ascending: quality 5 sorts before 4, and two
	/// quality-5 heroes with ids 3 and 7 put 3 first.
	/// </summary>
	public class HeroQualityComparer : IComparer<XmlHero>
	{
		public int Compare(XmlHero valueA, XmlHero valueB)
		{
			int compare = valueB.quality.CompareTo(valueA.quality);

			if (compare == 0)
			{
				compare = valueA.id.CompareTo(valueB.id);
			}

			return compare;
		}
	}
	
	public class TreasureUnion : MonoBehaviour
	{
		public UIGrid grid;

		List<UITreasureUnionRenderer> mRenderers = new List<UITreasureUnionRenderer>();

		public void SetUnions(string value)
		{
			// An empty string splits into one empty element, which is the only case treated as no
			// unions; existing renderers are left as they are.
			string[] ids = value.Split(',');

			if (ids.Length == 1 && ids[0] == string.Empty)
			{
				return;
			}

			List<XmlHero> heroes = XmlModel.GetAll<XmlHero>();
			Dictionary<XmlHero, XmlUnion> unions = new Dictionary<XmlHero, XmlUnion>();
			Dictionary<XmlHero, XmlUnion> reincarnates= new Dictionary<XmlHero, XmlUnion>();

			for (int i = 0; i < ids.Length; i++)
			{
				if (ids[i] == "808" || ids[i] == "809" || ids[i] == "803" || ids[i] == "804")
				{
					UserValue user = GlobalModel.GetUser();
					XmlHero hero = XmlModel.Get<XmlHero>(user.hero_id);

					// 获取玩家自身
					if (hero != null)
					{
						// Builds a new XmlHero rather than writing to the one XmlModel returned,
						// so the nickname only appears in this row; each such id adds its own key
						// and row.
						XmlHero newhero = new XmlHero();
						newhero.id = user.hero_id;
						newhero.quality = hero.quality;
						newhero.head_icon = hero.head_icon;
						newhero.name = user.nickname;

						XmlUnion adornment = XmlModel.Get<XmlUnion>(ids[i]);
						reincarnates.Add(newhero, adornment);
					}
				}
				else
				{
					for (int j = 0; j < heroes.Count; j++)
					{
						// This is a substring match on union_id_group. If one hero matches two
						// listed ids, the later id is kept.
						if (heroes[j].union_id_group.IndexOf(ids[i]) != -1)
						{
							XmlUnion adornment = XmlModel.Get<XmlUnion>(ids[i]);
							unions[heroes[j]] = adornment;
						}
					}
				}
			}

			if (unions.Count == 0 && reincarnates.Count == 0)
			{
				return;
			}

			// After this block the pool holds exactly count renderers: extras are destroyed from
			// the end and missing ones are instantiated under the grid.
			int count = unions.Count + reincarnates.Count;
			int oldCount = mRenderers.Count;

			if (oldCount > count)
			{
				for (int i = oldCount - 1; i >= count; i--)
				{
					Destroy(mRenderers[i].gameObject);
					mRenderers.RemoveAt(i);
				}
			}
			else
			{
				GameObject prefab = AssetManager.LoadAtControls("TreasureUnionRenderer");

				for (int i = oldCount; i < count; i++)
				{
					GameObject go = Instantiate(prefab) as GameObject;
					go.transform.parent = grid.transform;
					go.transform.localScale = Vector3.one;
					UITreasureUnionRenderer renderer = go.GetComponent<UITreasureUnionRenderer>();
					mRenderers.Add(renderer);
				}
			}

			List<XmlHero> list = new List<XmlHero>();

			foreach (KeyValuePair<XmlHero, XmlUnion> pair in unions)
			{
				list.Add(pair.Key);
			}

			// Only matched heroes are sorted. Player entries are inserted at index 0 afterwards,
			// so they lead the list in reverse insertion order. They are also added to unions so
			// the lookup below covers both kinds.
			list.Sort(new HeroQualityComparer());

			foreach (KeyValuePair<XmlHero, XmlUnion> pair in reincarnates)
			{
				list.Insert(0, pair.Key);
				unions.Add(pair.Key, pair.Value);
			}

			for (int i = 0; i < list.Count; i++)
			{
				XmlUnion union = unions[list[i]];
				UITreasureUnionRenderer renderer = mRenderers[i];
				renderer.SetHeadQuality(list[i].quality);
				renderer.SetHeadIcon(list[i].head_icon);
				renderer.SetHeroName(list[i].name);
				renderer.SetUnionName(union.name);
				renderer.SetUnionDescription(union.info);
				GlobalModel model = ModelManager.GetModel<GlobalModel>();
				HeroValue heroValue = model.GetFormationHeroByID(list[i].id);

				// The formation is checked first, so a hero who is both fronted and owned gets
				// being_fronted; a hero in neither has its flag hidden.
				if (heroValue != null)
				{
					renderer.SetFlag(true, "being_fronted");
				}
				else
				{
					heroValue = model.GetHeroByID(list[i].id);

					if (heroValue != null)
					{
						renderer.SetFlag(true, "being_have");
					}
					else
					{
						renderer.SetFlag(false, string.Empty);
					}
				}
			}

			grid.Reposition();
		}
	}
}
