/*
 * Reuses the box-activity reward popup with a new title. The description label is shown only when
 * the List<ResourceValue> in mData is empty, so a nonempty list hides it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleRewardPopup : BoxActivityRewardPopup {

	private UILabel mLblDesc;

	protected override void Start () {
		mLblDesc = UnityHelper.GetLabel(transform, "Popup/Label");
		mLblDesc.gameObject.SetActive(false);
		base.Start();
	}

	protected override void CommitData () {
		base.CommitData ();
		mTitle.text = "你本日獲得的資源：";
		List<ResourceValue> resData = (List<ResourceValue>)mData;
		if(resData.Count > 0) {
			mLblDesc.gameObject.SetActive(false);
		} else {
			mLblDesc.gameObject.SetActive(true);
		}
	}
}
