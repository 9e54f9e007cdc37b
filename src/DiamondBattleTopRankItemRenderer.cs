/*
 * Renders one top-three slot. Start creates a goods item renderer under this object with its name
 * label hidden, and CommitData fills the slot from a DiamondBattleRankVal. A null or empty headid
 * marks the slot as unfilled, showing the nullRank sprite and placeholder text. Otherwise the head
 * item, server and nickname are shown.
 */
using UnityEngine;

public class DiamondBattleTopRankItemRenderer : UIItemRenderer {

	private UISprite mBg;
	private UILabel mLblName;
	private UILabel mLblNum;
	private UIGoodsItemRenderer mItem;
	private UISprite mRank;
	private UISprite mNullRank;

	protected override void Start(){
		mBg = UnityHelper.GetSprite(transform, "Bg");
		mLblName = UnityHelper.GetLabel(transform, "Label");
		mLblNum = UnityHelper.GetLabel(transform, "Diamond/Label");
		GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject pre = (GameObject)Instantiate(go);
		pre.transform.parent = gameObject.transform; 
		pre.transform.localPosition = new Vector3(0f,-15.5f);
		pre.transform.localScale = Vector3.one;
		mItem = pre.GetComponent<UIGoodsItemRenderer>();
		UnityHelper.GetLabel(mItem, "Name").gameObject.SetActive(false);
		mRank = UnityHelper.GetSprite(transform, "Sprite");
		mNullRank = UnityHelper.GetSprite(transform, "nullRank");
		base.Start();
	}

	protected override void CommitData(){
		if(mData != null){
			DiamondBattleRankVal rankVal = (DiamondBattleRankVal)mData;
			string rankDes = string.Empty;
			if(string.IsNullOrEmpty(rankVal.headid)){
				mItem.gameObject.SetActive(false);
				mNullRank.gameObject.SetActive(true);
				rankDes = "未產生";
			}else{
				ResourceValue resValue = new ResourceValue();
				// A nonempty headid must be numeric text, since int.Parse throws otherwise; it is
				// shown as an item under bid 7.
				resValue.id = int.Parse(rankVal.headid);
				resValue.num = 1;
				resValue.bid = 7;
				mItem.Data = resValue.ToValueByBID();
				mItem.gameObject.SetActive(true);
				mNullRank.gameObject.SetActive(false);
				rankDes = "S"+rankVal.serverid+"\n"+rankVal.nickname;
			}
			mLblName.text = rankDes;
			mLblName.MakePixelPerfect();
			// A placeholder entry from the top-rank canvas has goldNum 0, so an empty slot shows
			// 0.
			mLblNum.text = rankVal.goldNum.ToString();
			mLblNum.MakePixelPerfect();
			// Sprite names follow the rank, so rank 2 uses win2 and rank_num_2. The rank sprite is
			// scaled to half after MakePixelPerfect sizes it.
			mBg.spriteName = "win"+rankVal.rank;
			mBg.MakePixelPerfect();
			mRank.spriteName = "rank_num_"+rankVal.rank;
			mRank.MakePixelPerfect();
			mRank.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
	}
}
