/*
 * Builds a tab-style toggle from the ToggleTab asset. Show parents it, sets its toggle group and
 * sizes both background sprites. It then hands the width and a string caption to this controller,
 * which writes the caption into both the normal and the selected label. A hidden Flag child is
 * added near the top right as a red-dot marker.
 */
using UnityEngine;

public class ToggleTabController : UIScriptBehaviour {

	/// <summary>
	/// Holds the toggle from the most recent Show call; each call overwrites it.
	/// </summary>
	private static UIToggle mInstance  = null;
	private UILabel mLblNormal;
	private UILabel mLblSelect;

	private int mLabelWidth;

	public int labelWidth{
		set{mLabelWidth = value;}
		get{return mLabelWidth;}
	}

	protected override void Start()
	{
		mLblNormal = UnityHelper.GetLabel(transform, "LabelNormal");
		mLblNormal.text = string.Empty;
		mLblSelect = UnityHelper.GetLabel(transform, "LabelSelect");
		mLblSelect.text = string.Empty;
		base.Start ();
	}

	protected override void CommitData ()
	{
		if(mData != null)
		{
			string label = (string)mData;

			// Labels get 30 units less than the tab width, so the default 156 gives 126.
			mLblNormal.width = mLabelWidth - 30;
			mLblSelect.width = mLblNormal.width;

			mLblNormal.text = label;
			mLblSelect.text = label;
		}
	}

	public static UIToggle Show(Transform tran,object data,int group = 1,int width = 156,int height = 78)
	{
		GameObject res = AssetManager.LoadAtControls ("ToggleTab");
		GameObject ins = Object.Instantiate(res) as GameObject;

		ins.transform.parent = tran;

		ins.transform.localPosition = Vector3.zero;
		ins.transform.localScale = Vector3.one;
		mInstance = ins.GetComponent<UIToggle>();
		mInstance.group = group;

		ToggleTabController controller = ins.GetComponent<ToggleTabController> ();
		// Width is set before Data so a commit triggered by the data reads the right width.
		controller.labelWidth = width;
		controller.Data = data;

		UISprite spriteNormal = UnityHelper.GetSprite (ins, "SpriteNormal");
		spriteNormal.width = width;
		spriteNormal.height = height;

		UISprite spriteSelect = UnityHelper.GetSprite (ins, "SpriteSelect");
		spriteSelect.width = width;
		spriteSelect.height = height;

		//紅點
		GameObject itemObj = AssetManager.LoadAtModule("NumberFlag", "City");
		GameObject itemIns = Object.Instantiate(itemObj) as GameObject;
		itemIns.name = "Flag";
		itemIns.transform.parent = mInstance.transform;
		itemIns.transform.localScale = Vector3.one;
		// With the default 156 by 78 tab, the flag sits at (68, 29).
		itemIns.transform.localPosition = new Vector3(width / 2 - 10, height / 2 - 10);
		
		itemIns.gameObject.SetActive(false);

		return mInstance;
	}


}
