/*
 * Extends the user info panel with an orders/orders_max label. Its Show hides the base Show and
 * loads its own panel asset.
 */
using UnityEngine;

public class SubUserInfoMoreController : SubUserInfoController
{
	private static SubUserInfoMoreController mInstance = null;
	
	private UILabel mLblNum;
	protected override void Start ()
	{
		// Assigned before base.Start because that call runs CommitData, which this class overrides
		// to write into mLblNum.
		mLblNum = UnityHelper.GetLabel(transform, "EnduranceValue");
		mLblNum.text = string.Empty;
		mLblNum.MakePixelPerfect();
		
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		base.CommitData ();
		
		UserValue user = mGlobalModel.User;
		mLblNum.text = user.orders + "/" + user.orders_max;
		// Re-sized after each text change so the label fits the new value.
		mLblNum.MakePixelPerfect();
		
	}
	
	public new static void Show (Transform tran, int Depth = 32, int Ypos = -67)
	{
		if (mInstance == null) 
		{
			GameObject res = AssetManager.LoadAtControls ("SubUserInfoBattleMore");
			GameObject ins = Object.Instantiate (res) as GameObject;
			
			ins.transform.parent = tran;
			ins.transform.localPosition = new Vector3(0,Ypos);
			ins.transform.localScale = Vector3.one;
			ins.GetComponent<UIPanel>().depth = Depth;
			
		}
	}

}
