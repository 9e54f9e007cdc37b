/*
 * Draws one row of the player's match list from a MatchMagicalMyGameVO. Start adds a goods icon
 * with its own name hidden and finds the level, name, round and result widgets. CommitData shows
 * the opponent hero's icon, level and name with their family tag, a round title looked up by round
 * number, and a win or lose sprite. The row's button asks ReportModel for the battle's report.
 */
using UnityEngine;

public class MatchMyGameItemRenderer : UIItemRenderer
{
	UIGoodsItemRenderer mItemRender;
	UILabel mLevel;
	UILabel mName;
	UILabel mRound;
	UISprite mResults;
	UIButton mButton;
	
	protected override void Start()
	{
		GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
		
		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		instance.transform.parent = gameObject.transform;
		instance.transform.localPosition = new Vector3(-240f, -80, 0f);
		instance.transform.localScale = Vector3.one;
		mItemRender = instance.GetComponent<UIGoodsItemRenderer>();
		
		UILabel label = UnityHelper.GetLabel(mItemRender, "Name");
		label.gameObject.SetActive(false);
		
		Transform root = UnityHelper.Get<Transform>(transform, "Player");
		mLevel = UnityHelper.Get<UILabel>(root, "LabelLevel");
		mName = UnityHelper.Get<UILabel>(root, "Name");
		mRound = UnityHelper.Get<UILabel>(root, "Match");
		mResults = UnityHelper.Get<UISprite>(transform, "Results");
		mButton = UnityHelper.Get<UIButton>(transform, "Button");
		EventDelegate.Add(mButton.onClick, OnClickButton);
		base.Start();
	}
	
	void OnClickButton()
	{
		AudioManager.PlayButtonSound();
		ReportModel model = ModelManager.GetModel<ReportModel>();
		MatchMagicalMyGameVO vo = (MatchMagicalMyGameVO)mData;
		// battle_key identifies the fight to replay; the model is fetched on each click.
		model.DoReport(vo.battle_key);
	}
	
	protected override void CommitData ()
	{
		MatchMagicalMyGameVO vo = (MatchMagicalMyGameVO)mData;
		ResourceValue goodsInfo = new ResourceValue();
		goodsInfo.id = vo.hero_id;
		// Wrapping the hero id as a ResourceValue of ctype "hero" lets the generic goods icon draw
		// it.
		goodsInfo.ctype = "hero";
		mItemRender.Data = goodsInfo.ToValue();
		
		mLevel.text = vo.hf_level.ToString();
		mLevel.MakePixelPerfect();
		if (vo.hf_fname != string.Empty)
		{
			mName.text = vo.hf_nickname + " [ff6600]["+ vo.hf_fname + "]";
		}
		else
		{
			mName.text = vo.hf_nickname;
		}
		mName.MakePixelPerfect();
		// The round number is looked up in the XmlDuelRule table to get its display title.
		mRound.text = XmlModel.Get<XmlDuelRule>(vo.round).duel_round;
		mRound.MakePixelPerfect();
		
		// Only a win value of 1 shows the win sprite; any other value shows lose.
		if (vo.win == 1)
		{
			mResults.spriteName = "win";
		}
		else
		{
			mResults.spriteName = "lose";
		}
		mResults.MakePixelPerfect();
	}
}
