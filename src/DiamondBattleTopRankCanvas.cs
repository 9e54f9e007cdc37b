/*
 * Shows the top three ranks. Each CommitData destroys the previous renderers and creates three new
 * ones in the grid. Each slot starts with a placeholder holding only its rank, which is replaced
 * by the rankList entry of the same rank, so missing ranks show an empty slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiamondBattleTopRankCanvas : UIScriptBehaviour {

	private UIGrid mGridRank;
	private List<GameObject> mGame;

	protected override void Start(){
		mGridRank = UnityHelper.Get<UIGrid>(transform, "Grid");
		mGame = new List<GameObject>();
		base.Start();
	}

	protected override void CommitData () {
		if(mData != null) {
			DiamondBattleRankInfoValue rankData = (DiamondBattleRankInfoValue)mData;
			for(int i=0; i<mGame.Count; i++) {
				Object.Destroy(mGame[i].gameObject);
			}
			mGame.Clear();
			for(int i=0; i<3; i++) {
				GameObject prefab = AssetManager.LoadAtModule("DiamondBattleRankTopItemRenderer","DiamondBattle");
				GameObject renderer = (GameObject)Instantiate(prefab);
				renderer.transform.parent = mGridRank.transform;
				renderer.transform.localScale = Vector3.one;
				renderer.transform.localPosition = Vector3.zero;
				DiamondBattleTopRankItemRenderer topRV = renderer.GetComponent<DiamondBattleTopRankItemRenderer>();
				DiamondBattleRankVal data = new DiamondBattleRankVal();
				data.rank = i+1;
				topRV.Data = data;
				// If several entries share a rank, the last one in rankList wins; ranks outside 1
				// to 3 are never shown.
				for(int j=0; j<rankData.rankList.Count; j++) {
					if(i+1 == rankData.rankList[j].rank) {
						topRV.Data = rankData.rankList[j];
					}
				}
				mGame.Add(renderer);
			}
			mGridRank.repositionNow = true;
		}

	}
}
