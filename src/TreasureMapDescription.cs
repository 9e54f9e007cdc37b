/*
 * Popup listing the heroes for a map. Start collects the hero slots and wires Close, and
 * CommitData fills the slots from the XmlWealth the controller assigns as Data.
 */
using UnityEngine;


public class TreasureMapDescription : UIScriptBehaviour
{
	private UIGoodsItemRenderer[] mHeroes;
	
	protected override void Start()
	{
		GameObject heroes = UnityHelper.GetObject(transform, "Panel/Heroes");
		mHeroes = heroes.GetComponentsInChildren<UIGoodsItemRenderer>(true);
		
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClickClose));
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		// Data of any other type leaves the slots unchanged.
		XmlWealth xmlwealth = mData as XmlWealth;
		if (xmlwealth != null)
		{
			// army_show is a comma-separated list of hero ids; for example, "5,9" fills two slots
			// with those ids and hides the rest.
			string[] heroes = xmlwealth.army_show.Split(new char[]{','});
			for (int i = 0; i < mHeroes.Length; i++)
			{
				mHeroes[i].gameObject.SetActive(i < heroes.Length);
				if (i < heroes.Length)
				{
					HeroValue hero = new HeroValue();
					hero.hero_id = int.Parse(heroes[i]);
					mHeroes[i].Data = hero;
				}
			}
		}
	}
	
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
}
