/*
 * Draws one expedition floor from an ExpeditionNodeValue. CommitData picks the hero to show,
 * places body and chest in one of four layouts, then sets the label, chest sprite and colours from
 * the floor's open, is_beat and box values. Clicks on the body and the chest are forwarded through
 * onTrigger with the node value as data.
 */
using UnityEngine;

public class UIExpeditionNode : UIScriptBehaviour
{
	/// <summary>
	/// Indexed directly by floor_id: index 0 is empty and ids 1 to 12 have names; larger ids get
	/// empty text.
	/// </summary>
	private static string[] Number = new string[] { string.Empty, "第一關", "第二關", "第三關", "第四關", "第五關", "第六關", "第七關",
        "第八關", "第九關", "第十關", "第十一關", "最終關" };

	private UITexture mBody;
	private UISprite mChest;
	private UILabel mLevel;
	private GameObject mFlag;
	private GameObject mEffect;

	protected override void Start()
	{
		mBody = UnityHelper.Get<UITexture>(transform, "HeroBody");
		mChest = UnityHelper.GetSprite(transform, "Chest");
		mLevel = UnityHelper.GetLabel(mBody, "Level");
		mFlag = UnityHelper.GetObject(mBody, "Flag");
		mEffect = UnityHelper.GetObject(mChest, "Effect");

		UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;
		UIEventListener.Get(mChest.gameObject).onClick = OnClickChest;

		base.Start();
	}

	protected override void CommitData()
	{
		ExpeditionNodeValue value = mData as ExpeditionNodeValue;
		if (value != null)
		{
			int heroId = 0;
			// The first hero with is_show 1 is shown; without one, heroId stays 0 until the
			// fallback below.
			for (int i = 0; i < value.maginfo.Length; ++i)
			{
				if (value.maginfo[i].is_show == 1)
				{
					heroId = value.maginfo[i].hero_id;
					break;
				}
			}

			// The fallback to the first hero runs whenever there is at least one hero, so a single
			// unflagged hero is still shown.
			if (heroId == 0 && value.maginfo.Length > 0)
			{
				heroId = value.maginfo[0].hero_id;
			}

			XmlHero hero = XmlModel.Get<XmlHero>(heroId);
			if (hero != null)
			{
				string path = AssetURI.GetHeroPath(hero.body_img);
				mBody.mainTexture = AssetManager.Load<Texture>(path);
			}

			// Floors cycle through four layouts: floor 5 gives (5-1)%4+1 = 1 and floor 8 gives 4.
			// Floor 0 gives 0, which matches no case and leaves the positions as they were.
			int localId = (value.floor_id - 1) % 4 + 1;
			switch (localId)
			{
				case 1:
					mBody.transform.localPosition = new Vector3(-155f, 0, 0);
					mChest.transform.localPosition = new Vector3(70f, -55f, 0);
					break;
				case 2:
					mBody.transform.localPosition = new Vector3(180f, 0, 0);
					mChest.transform.localPosition = new Vector3(-66f, -57f, 0);
					break;
				case 3:
					mBody.transform.localPosition = new Vector3(-170f, 0, 0);
					mChest.transform.localPosition = new Vector3(88f, -15f, 0);
					break;
				case 4:
					mBody.transform.localPosition = new Vector3(157f, 0, 0);
					mChest.transform.localPosition = new Vector3(-96f, -41f, 0);
					break;
			}

			mLevel.text = value.floor_id < Number.Length ? Number[value.floor_id] : string.Empty;

			// Chest art cycles through three variants: floor 4 gives (4-1)%3+1 = 1.
			int xxId = (value.floor_id - 1) % 3 + 1;
			mChest.spriteName = value.box == 0 ? "chest" + xxId : "chest_open" + xxId;
			mChest.color = value.box != 2 ? Color.white : Color.gray;

			// Only an open, unbeaten floor gets a white body and a ping-pong scale tween toward
			// 0.7. In any other state a leftover tween is removed and the scale is reset to 0.6,
			// but only when a tween component exists.
			bool isOpen = value.open == 1 && value.is_beat == 0;
			mBody.color = isOpen ? Color.white : Color.gray;
			mFlag.SetActive(value.is_beat == 1);
			mEffect.SetActive(value.box == 1);

			if (isOpen)
			{
				TweenScale tween = TweenScale.Begin(mBody.gameObject, 1f, new Vector3(0.7f, 0.7f, 1f));
				tween.method = UITweener.Method.EaseIn;
				tween.style = UITweener.Style.PingPong;
			}
			else
			{
				TweenScale tween = mBody.GetComponent<TweenScale>();
				if (tween != null)
				{
					mBody.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
					Object.Destroy(tween);
				}
			}
		}
	}

	private void OnClickBody(GameObject go)
	{
		if (onTrigger != null) onTrigger("ClickBody", mData);		
	}

	private void OnClickChest(GameObject go)
	{
		if (onTrigger != null) onTrigger("ClickChest", mData);		
	}
}
