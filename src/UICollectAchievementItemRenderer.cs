/*
 * Shows one step of a collection-achievement track: its threshold, a done or not-done dot,
 * progress toward the next threshold, and a tip listing the bonus attributes that appears on
 * press. All of it is parsed from couple_group and nextCouple_group strings of the form
 * count:id,value;id,value.
 */
using UnityEngine;

public class UICollectAchievementItemRenderer 
	:UIItemRenderer 
{
	private GameObject mLine;
	private UILabel mName;
	private UISprite mDot;
	private UISprite mTips;
	private UILabel mTipsLabel;

	private UIProgressBar mProgressBar;

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start ();
	}

	private void InitView()
	{
		mLine = UnityHelper.GetObject(transform,"Line");
		mName = UnityHelper.GetLabel(transform,"Name");
		mDot = UnityHelper.GetSprite(transform,"Dot");
		mTips = UnityHelper.GetSprite(transform,"Tips/Background");
		mTipsLabel = UnityHelper.GetLabel (mTips.transform, "Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Line");
    }

	private void InitEvent()
	{
		UIEventListener.Get(gameObject).onPress = OnShow;
	}

	protected override void CommitData()
	{
		CollectAchievementItemValue value = mData as CollectAchievementItemValue;
		if(value != null)
		{
			mLine.gameObject.SetActive(!value.isLast);
			// Needs an integer before the colon and an attribute part after it; int.Parse throws
			// on anything else.
			string[] groups = value.couple_group.Split(new char[]{':'});
			mName.text = "完成"+groups[0]+"項";
			if(int.Parse(groups[0]) == 0)
			{
				mDot.spriteName = "wancheng_0";
			}
			else if (value.activityNum >= int.Parse (groups [0])) {
				mDot.spriteName = "wancheng";
			} else {
				mDot.spriteName = "weiwancheng";
			}

            string[] activityGroup = value.couple_group.Split(new char[] { ':' });
            string[] nextGroup = value.nextCouple_group.Split(new char[] { ':' });
			// Gives the fraction of the way from this threshold to the next. With activityNum 4,
			// this threshold 3 and the next 6, the bar shows (4-3)/(6-3) = 0.33.
			mProgressBar.value =  (float)(value.activityNum - int.Parse(activityGroup[0])) / (float)(int.Parse(nextGroup[0])-int.Parse(activityGroup[0]));

            string colorPlux = value.activityNum >= int.Parse(activityGroup[0]) ? ColorConfig.GreenString : ColorConfig.WhiteString;
			string con = string.Empty;
			if(int.Parse(groups[0]) == 0)
			{
				con = "暫無加成";
			}
			else{
				con = "全體武將";
			}
			string[] numeric = activityGroup[1].Split(new char[]{';'});
			for (int i = 0; i < numeric.Length; i++) {
				string[] att = numeric[i].Split(new char[]{','});
				XmlNumericBaseCell xmlObj = XmlModel.Get<XmlNumericBaseCell>(att[0]);
				if(xmlObj == null) continue;
				// A line break goes before each attribute, because con already holds the header
				// text.
				if(con != string.Empty) con += "\n";
				con +=  colorPlux + xmlObj.display + ": +"+att[1];
				if(xmlObj.num_type == 2) con += "%";
			}
			mTipsLabel.text = con;
		}
	}



	private void OnShow(GameObject go, bool state)
	{
		// The tip shows only while the item is pressed, and never for a zero threshold, which is
		// detected through the dot sprite name.
		if(state && mDot.spriteName != "wancheng_0")
			mTips.alpha = 1f;
		else
			mTips.alpha = 0f;
	}

}
