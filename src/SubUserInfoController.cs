/*
 * Shows the player's battle power, silver and gold in a small panel. It keeps the panel current by
 * observing the GlobalModel's UpdateUserAfter notice, which reruns CommitData, and removes that
 * observer on destroy. Show instantiates the panel under a given parent at a vertical offset and
 * panel depth.
 */
using UnityEngine;

public class SubUserInfoController : Controller
{
	private static SubUserInfoController mInstance = null;

	protected NumberSprite mWarPower;
	protected UILabel mSilver;
	protected UILabel mGold;

	protected GlobalModel mGlobalModel;

	protected override void Start ()
	{
		base.Start ();

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

		mWarPower = UnityHelper.Get<NumberSprite> (transform, "PowerValue");
		mGold = UnityHelper.Get<UILabel> (transform, "GoldValue");
		mSilver = UnityHelper.Get<UILabel> (transform, "SilverValue");
		// mGlobalModel must be set before this call, since CommitData reads the user from it.
		CommitData ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		// The guard covers objects destroyed before Start assigned the model.
		if(mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
		}
	}

	private void OnUpdateUser(object data)
	{
		CommitData ();
	}

	protected virtual void CommitData ()
	{
		UserValue user = mGlobalModel.User;
		mWarPower.Number = user.battle_num.ToString();
		mSilver.text = user.silver.ToString ();
		mGold.text = user.gold.ToString ();
	}

	public static void Show (Transform tran, int Depth = 32, int Ypos = -68)
	{
		if (mInstance == null) 
		{
			GameObject res = AssetManager.LoadAtControls ("SubUserInfoBattle");
			GameObject ins = Object.Instantiate (res) as GameObject;

			ins.transform.parent = tran;
			ins.transform.localPosition = new Vector3(0,Ypos);
			ins.transform.localScale = Vector3.one;
			ins.GetComponent<UIPanel>().depth = Depth;

		}
	}
}
