/*
 * Sends the attack panel's buttons to the Diaoda requests on the boss battle model. Auto stops if
 * auto_attack is 1 and starts otherwise, and the two buffs send proc_type 1 or 2. Attack fires
 * only when cold_time is zero or less, and revive sends the cold request.
 */
using UnityEngine;

public class DiaodaAttack : BossBattleAttack {

	protected override void OnClickAuto(){
		if(mData.auto_attack == 1){
			mBossBattleModel.DoDiaodaStopAutoAttackRequest();
		} else {
			mBossBattleModel.DoDiaodaAutoAttackRequest();
		}
	}

	protected override void OnClickBuffS(){
		ASObject param = new ASObject();
		param["proc_type"] = 1;
		mBossBattleModel.DoDiaodaInspirProcRequest(param);
	}

	protected override void OnClickBuffG(){
		ASObject param = new ASObject();
		param["proc_type"] = 2;
		mBossBattleModel.DoDiaodaInspirProcRequest(param);
	}

	protected override void OnClickAttack(){
		if(mData.cold_time <= 0){
			mBossBattleModel.DoDiaodaAttackBossRequest();
		}
	}

	protected override void OnClickRevive(){
		mBossBattleModel.DoDiaodaDecColdRequest();
	}
}
