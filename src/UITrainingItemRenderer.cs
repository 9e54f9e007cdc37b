/*
 * Row of the training menu. CommitData places the module image left or right by dir, tilts the
 * connecting line to match, hides the line on the last row and shows the badge flag. When the
 * module's XmlOpenConditions level is above the user's level, the row is drawn as locked. A click
 * on the image raises "Click" only when the module is open; otherwise it shows the condition's
 * message.
 */
using UnityEngine;

public class UITrainingItemRenderer : UIItemRenderer
{
	private UISprite mImage;
	
	private NumberSprite mNumber;
	
	private GameObject mFlag;
	private GameObject mLine;
	private GameObject mLocker;
	
	protected override void Start()
	{
		mImage = UnityHelper.GetSprite(transform, "Image");
		mFlag = UnityHelper.GetObject(mImage, "Flag");
		
		mLine = UnityHelper.GetObject(transform, "Line");
		mLocker = UnityHelper.GetObject(mImage, "Locker");
		mNumber = UnityHelper.Get<NumberSprite>(mLocker, "Number");
		
		UIEventListener.Get(mImage.gameObject).onClick = OnClickImage;
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TrainningValue value = mData as TrainningValue;
		
		if (value != null)
		{
			Vector3 position = mImage.transform.localPosition;
			// dir is -1 or 1, so the image sits at x = -160 or 160 and the line is tilted -20 or
			// 20 degrees.
			position.x = 160f * value.dir;
			mImage.transform.localPosition = position;
			mImage.spriteName = value.module;
			
			Vector3 angles = mLine.transform.localEulerAngles;
			angles.z = 20f * value.dir;
			mLine.transform.localEulerAngles = angles;
			mLine.SetActive(!value.isLast);
			
			mFlag.SetActive(value.flag);
			
			var xml = XmlModel.Get<XmlOpenConditions>(value.module);
			// The locker is hidden first so an open module clears a lock shown by an earlier
			// commit. A locked row hides the badge, uses the "<module>_D" sprite and displays the
			// required level. For example, open_point 30 against user level 25 is locked.
			mLocker.SetActive(false);
			if (xml != null && xml.open_point > GlobalModel.GetUser().level)
			{
				mFlag.SetActive(false);
				mLocker.SetActive(true);
				mImage.spriteName = value.module + "_D";
				mNumber.Number = xml.open_point.ToString();
			}
		}
	}
	
	private void OnClickImage(GameObject go)
	{
		var data = mData as TrainningValue;
		
		// The same open check as in CommitData is repeated at click time, against the user's
		// current level.
		var xml = XmlModel.Get<XmlOpenConditions>(data.module);
		if (xml != null && xml.open_point > GlobalModel.GetUser().level) // 限制功能开关
		{
			LabelAlert.Show(xml.point_out);
			return;
		}
		
		if (eventHandler != null)
		{
			eventHandler("Click", mData);
		}
	}
}
