/*
 * Renders one copper plot on the map: its sprite, occupant name, level and family, plus a small
 * pattern instance placed under the label group. CommitData redraws from a CopperPageInfoVO. When
 * end_time is positive, it registers TimeHandler with UpdateManager to count end_time down on that
 * same VO. The handler is removed before each commit, when the count drops below zero, and in
 * OnDestroy.
 */
using UnityEngine;

public class CopperItemRendererController : UIItemRenderer
{
	public static string ITEM_CLICK = "ClickCopperItem";

	private UISprite mItem;//藥田圖
	private UILabel mLblName;//名
	private UILabel mLblLevel;//lv
	private UISprite mLevel;//底



	private UILabel mLblFamily;//幫
	private UISprite mBg;//底

	private UIPatternItemRenderer mPatternItemRenderer;
	private GameObject mLabel;
	private GameObject mGoPattern;
	protected override void Start ()
	{
		mItem = UnityHelper.GetSprite (transform, "Item");

		mLabel = UnityHelper.GetObject (transform, "Label");

		mLblName = UnityHelper.GetLabel (transform, "Label/LabelName");
		mLblName.text = string.Empty;
		mLblName.MakePixelPerfect ();

		mLblLevel = UnityHelper.GetLabel (transform, "Label/LabelLevel");
		mLblLevel.text = string.Empty;
		mLblLevel.MakePixelPerfect ();

		mLevel = mLblLevel.GetComponentInChildren<UISprite> ();
		mLevel.gameObject.SetActive (false);

		mLblFamily = UnityHelper.GetLabel (transform, "Label/LabelFamily");
		mLblFamily.text = string.Empty;
		mLblFamily.MakePixelPerfect ();

		mBg = UnityHelper.GetSprite (transform, "Bg");
		mBg.gameObject.SetActive (false);

		// The pattern instance is parented to the label group, so hiding mLabel in CommitData
		// hides the pattern too.
		GameObject item = AssetManager.LoadAtModule ("PatternItemRenderer", "Controls");
		mGoPattern = Instantiate (item) as GameObject;
		mGoPattern.transform.parent = mLabel.transform;
		mGoPattern.transform.localScale = new Vector3 (0.25f, 0.25f, 0.2f);
		mGoPattern.transform.localPosition = new Vector3 (0, -30, 0);
		mPatternItemRenderer = mGoPattern.GetComponent<UIPatternItemRenderer> ();
		mPatternItemRenderer.Depth = 39;
		base.Start ();
	}

	private void OnDestroy()
	{
		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			eventHandler (ITEM_CLICK, mData);
		}
	}

	protected override void CommitData ()
	{
		base.CommitData ();

		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);

		CopperPageInfoVO info = (CopperPageInfoVO)mData;

		mItem.spriteName = "copper_" + info.type;
		mItem.MakePixelPerfect ();


		mLblName.text = info.nickname;
		mLblName.MakePixelPerfect ();
		// Level 0 keeps the plain copper_<type> sprite with no level badge or background. Any
		// other level switches to the copper_<type>a variant and shows both.
		if (info.level == 0) {
			mBg.gameObject.SetActive (false);
			mLevel.gameObject.SetActive (false);
			mLblLevel.text = string.Empty;
		} else {
			mBg.gameObject.SetActive (true);
			mLevel.gameObject.SetActive (true);
			mItem.spriteName = "copper_" + info.type + "a";
			mItem.MakePixelPerfect ();
			mLblLevel.text = "[ffff00]" + info.level;
		}
		mLblLevel.MakePixelPerfect ();

		// With a family name, the background moves to y -48 and the pattern is placed half the
		// family label's width plus 20 to the left of that label's x. Without one, the background
		// sits at y -36 and the pattern gets empty data.
		if (info.family_name != string.Empty) {
			mLblFamily.text = "[ffff00][" + info.family_name + "]";
			mBg.transform.localPosition = new Vector3 (0, -48);
			mGoPattern.transform.localPosition = new Vector3 (mLblFamily.transform.localPosition.x - mLblFamily.width / 2 - 20, mPatternItemRenderer.transform.localPosition.y, 0);
			mPatternItemRenderer.Data = info.pattern;
		} else {
			mLblFamily.text = string.Empty;
			mBg.transform.localPosition = new Vector3 (0, -36);
			mPatternItemRenderer.Data = string.Empty;
		}
		mLblFamily.MakePixelPerfect ();

		if (info.end_time > 0) {
			UpdateManager.GetInstance ().AddTimerHandler (TimeHandler, 1, -1);
		}

		// The whole label group shows only when search is 0.
		mLabel.gameObject.SetActive (info.search == 0);
	}

	private void TimeHandler()
	{
		CopperPageInfoVO pageInfo = (CopperPageInfoVO)mData;
		// Decrements the shared VO itself, so anything else holding this object sees the
		// countdown.
		pageInfo.end_time--;
		if (pageInfo.end_time < 0) {
			UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
		}
	}


}
