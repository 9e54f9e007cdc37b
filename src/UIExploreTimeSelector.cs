/*
 * Labels up to three duration buttons from the XmlExploreCost entries and reports the chosen
 * duration through onTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIExploreTimeSelector : UIScriptBehaviour {

	UILabel [] mTimes;
	List<XmlExploreCost> mXmls;

	protected override void Start() {
		mTimes = new UILabel[3];
		for(int i = 1; i <= 3; i++) {
			UIButton button = UnityHelper.GetButton(transform, "Time" + i);
			mTimes[i - 1] = UnityHelper.GetLabel(button, "Label");
			EventDelegate.Add(button.onClick, OnClickTime);
		}
		
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(close.onClick, OnClickClose);

		mXmls = XmlModel.GetAll<XmlExploreCost>();
		base.Start();
	}
	
	protected override void CommitData() {
		for(int i = 0; i < mXmls.Count; i++) {
			if(i < mTimes.Length) {
				// Length is in seconds and divided to whole hours, so 7200 gives 2. The price is
				// the third comma field, or a fixed label when there are fewer fields.
				int hour = mXmls[i].Length / 3600;
				string cost = "免費";
				string [] prices = mXmls[i].price.Split(',');
				if(prices.Length >= 3) {
					cost = prices[2];
				}
				mTimes[i].text = "探索" + hour + "小時     " + cost;
			}
		}
	}

	void OnClickTime() {
		string name = UIButton.current.name;
		// A button named Time2 gives index 2 and entry 1; an index beyond the entry count is
		// ignored.
		int index = int.Parse(name.Replace("Time", string.Empty));
		if(this.onTrigger != null && index <= mXmls.Count) {
			onTrigger("DoExplore", mXmls[index - 1].Length);
		}
	}

	void OnClickClose() {
		gameObject.SetActive(false);
	}
}
