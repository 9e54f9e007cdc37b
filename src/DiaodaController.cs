/*
 * Boss battle controller for Diaoda. Start initialises the view, gets BossBattleModel, requests
 * the Diaoda data and subscribes five handlers. Opening the danger popup also requests the Diaoda
 * top-ten list.
 */
using UnityEngine;

public class DiaodaController : BossBattleController {

	protected override void Start(){
		Init();
		mBossBattleModel = ModelManager.GetModel<BossBattleModel> ();
		mBossBattleModel.DoGetDiaodaRequest();
		mBossBattleModel.AddObserver("getBossBattleResult", OnGetBossBattleResult);
		mBossBattleModel.AddObserver("getTopTenResult", OnGetTopTenResult);
		mBossBattleModel.AddObserver("attackBoss", OnAttackBoss);
		mBossBattleModel.AddObserver("getDiaodaHP", OnGetBossHP);
		mBossBattleModel.AddObserver("getDiaodaBossReward", OnGetBossReward);
		mIsStart = true;
	}	

	/// <summary>
	/// Removes the same five handlers that Start added, so the model stops calling into a destroyed
	/// controller.
	/// </summary>
	private void OnDestroy(){
		if(mBossBattleModel != null){
			mBossBattleModel.RemoveObserver("getBossBattleResult", OnGetBossBattleResult);
			mBossBattleModel.RemoveObserver("getTopTenResult", OnGetTopTenResult);
			mBossBattleModel.RemoveObserver("attackBoss", OnAttackBoss);
			mBossBattleModel.RemoveObserver("getDiaodaHP", OnGetBossHP);
			mBossBattleModel.RemoveObserver("getDiaodaBossReward", OnGetBossReward);
		}
	}

	protected override void OnClickDanger(){
		mDangerPopup.gameObject.SetActive(true);
		mBossBattleModel.DoDiaodaGetTopTenRequest();
	}
}
