/*
 * A no-war popup that shows the current medal count. Setting Data calls InvalidNow, and CommitData
 * writes the count from Data with Convert.ToInt32. A null Data leaves the label unchanged.
 */
using UnityEngine;

public class SnatchTreasureOpenNoWarController : UIAutoCommitBehaviour {

	private UILabel       mHaveMedalNumber;
	public  UISprite      overlay;


	private object mData;

	public object Data
	{
		get {
			return mData;
		}
		set {
			mData = value;
			InvalidNow();
		}
	}
	// Use this for initialization
	protected override void Start () {
				
		// The overlay is stretched to the full screen height.
		overlay.height = (int)Config.RealHeight;

		mHaveMedalNumber = UnityHelper.GetLabel(transform , "HaveMedalNumber");


		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void SetMedalNumber(int number){
		
		mHaveMedalNumber.text = "[00FF00]當前擁有:"+number.ToString()+"[-]個";

		
	}
	
	protected override void CommitData()
	{
		if(mData != null){
			// Any value Convert.ToInt32 accepts works, such as an int or a numeric string. 7 shows
			// as 7 in green.
			SetMedalNumber(System.Convert.ToInt32(mData));

		}
	}
}
