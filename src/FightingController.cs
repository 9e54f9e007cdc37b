/*
 * Drives the arena entry screen. On Start it finds its widgets, wires the fight and description
 * buttons, subscribes to the shared FightingModel and asks the server for the fighting state. The
 * reply comes back through the model's "FightingInitResult" notification. When the returned action
 * is positive, the screen swaps from the first background to the second and shows the overlay.
 * OnDestroy drops the subscription and releases the model.
 */
using UnityEngine;

public class FightingController : UIScriptBehaviour
{
	private GameObject backgroundOne;
	private GameObject backgroundTwo;
	private UIButton fightButton;
	private UIButton descButton;
	private UISprite mOverlay;
	private FightingModel mModel;

	/// <summary>
	/// The order matters: initEvent uses the buttons that initView finds, and initData needs the
	/// model that initEvent fetches.
	/// </summary>
	protected override void Start ()
	{
		initView ();
		initEvent ();
		initData ();

		base.Start ();
	}

	private void initView ()
	{
		SubUserInfoController.Show (gameObject.transform,27,-68);
		mOverlay = UnityHelper.GetSprite(transform,"Background/Overlay");
		backgroundOne = UnityHelper.GetObject (transform, "BackgroundOne");
		backgroundTwo = UnityHelper.GetObject (transform, "BackgroundTwo");
		fightButton = UnityHelper.GetButton (transform, "BackgroundOne/FightButton");
		descButton = UnityHelper.GetButton (transform, "BackgroundOne/DescButton");
		// When Config.Aspect exceeds 0.7, the second background is shrunk to 80 percent.
		if (Config.Aspect > 0.7f) {
			backgroundTwo.transform.localScale = new Vector3(0.8f, 0.8f,0.8f);
		}
	}


	private void initEvent ()
	{
		EventDelegate.Add (fightButton.onClick, new EventDelegate.Callback (OnFight));
		EventDelegate.Add (descButton.onClick, new EventDelegate.Callback (OnLookDesc));
		mModel = ModelManager.GetModel<FightingModel> ();
		mModel.AddObserver("FightingInitResult",new NotificationObserver(OnFightingInitResult));
	}

	private void initData ()
	{
		if(mModel != null) mModel.DoInitializeFighting ();
	}

	private void OnFight ()
	{
		// Sends the same request as on Start, but with active set to 1 instead of the default 0.
		if(mModel != null) mModel.DoInitializeFighting (1);
	}

	private void OnLookDesc ()
	{
		// Each click adds a fresh description panel under this screen, and that panel removes
		// itself through its own Close button.
		GameObject go = AssetManager.LoadAtModule("FightingDescription","Fighting");
		GameObject gameObject = Object.Instantiate(go)as GameObject;
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = Vector3.one;
	}

	private void OnFightingInitResult(object data = null)
	{
		// Reads mFightingInfoVO, which FightingCallback fills just before it sends this
		// notification, so the data is present whenever this runs.
		if (mModel.mFightingInfoVO.action > 0) 
		{		
			OnChangeFightAfter();		
		}
	}

	private void OnChangeFightBefore()
	{
		backgroundOne.SetActive (true);
		backgroundTwo.SetActive (false);
		mOverlay.gameObject.SetActive (false);
	}

	private void OnChangeFightAfter ()
	{
		backgroundOne.SetActive (false);
		backgroundTwo.SetActive (true);
		mOverlay.gameObject.SetActive (true);
	}
		
	private void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("FightingInitResult",new NotificationObserver(OnFightingInitResult));
			mModel = null;
		}
	}
}
