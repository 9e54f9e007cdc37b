/*
 * Draws one ranking row from a DiamondBattleRankVal, using the widgets inherited from the
 * hell-battle rank renderer, and turns its hero click into a no-op. The head, server and name
 * block appears only when headid parses to a nonzero id. The return button, reward button and
 * reward panel are hidden for every row.
 */
using UnityEngine;

public class DiamondBattleRankItemRenderer : HellBattleRankItemRenderer {

	protected override void OnClickHero(string type, object data){}

	protected override void CommitData () {
		if(mData!=null) {
			mScrollView.ResetPosition();
			DiamondBattleRankVal val = (DiamondBattleRankVal)mData;
			// Ranks 1 to 3 get numbered sprites, so rank 2 uses rank_item_bg2 and BtnReturn2.
			// Higher ranks share rank_item_bg and the "4" button sprites.
			if(val.rank <= 3) {
				mBackground.spriteName = "rank_item_bg"+val.rank;
				mBtnReturn.normalSprite = "BtnReturn"+val.rank;
				mBtnReward.normalSprite = "BtnReward"+val.rank;
			} else {
				mBackground.spriteName = "rank_item_bg";
				mBtnReturn.normalSprite = "BtnReturn4";
				mBtnReward.normalSprite = "BtnReward4";
			}
			mBackground.width = 560;
			mBackground.height = 135;

			mLblRank.text = val.rank.ToString();
			mLblRank.MakePixelPerfect();
			mLblRank.width = 100;
			mRank.gameObject.SetActive(false);
			// headid must be numeric text, because int.Parse throws otherwise; an id of 0 keeps
			// the hero block hidden.
			int id = int.Parse(val.headid);
			if(id != 0) {
				mRank.gameObject.SetActive(true);
				ResourceValue res = new ResourceValue();
				res.id = id;
				res.num = 1;
				res.ctype = "hero";
				mItem.Data = res.ToValue();
				mLblLevel.text = "S" + val.serverid;
				mLblLevel.MakePixelPerfect();
				mLblName.text = val.familyName == string.Empty?val.nickname:val.nickname + "\n[ff990e]["+val.familyName+"]";
				mLblName.MakePixelPerfect();
			}
			// The reward cell shows goldNum of item 12113 under bid 6, the same item the diamond
			// shop counts as its currency.
			ResourceValue reward = new ResourceValue();
			reward.bid = 6;
			reward.id = 12113;
			reward.num = val.goldNum;
			mRewardItem.Data = reward.ToValueByBID();
			mBtnReturn.gameObject.SetActive(false);
			mBtnReward.gameObject.SetActive(false);
			mReward.gameObject.SetActive(false);
		}
	}
}
