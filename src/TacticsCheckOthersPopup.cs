/*
 * A popup with Check and Strengthen tabs for a tactic passed to Show. Show builds the popup only
 * when no instance is held, stores the tactic in a static field and sets Data. Start later reads
 * that static field and hands it to the Check child's controller through SetTactics. The close
 * button and Hide destroy the popup, and OnDestroy removes the "Tactics" navigation flag and
 * clears the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsCheckOthersPopup : UIScriptBehaviour
{
    private GameObject mCheck;
    private GameObject mStrengthen;
	private GameObject mBottom;
    private GameObject mMenu;

    private UIButton mClose;
	private UITexture mBackground;
	private UIToggle mTabCheck;
	private UIToggle mTabStrengthen;
	private TacticsModel mModel;

    private TacticsCheckOthersOthersController mTacticsCheckOthersOthersController;

    /// <summary>
    /// Holds the current popup across Show calls, so a second Show reuses it. Hide resets it.
    /// </summary>
    static TacticsCheckOthersPopup mInstance;

    /// <summary>
    /// This field is static because Start runs after Show and must read the value Show stored.
    /// </summary>
    static TacticsValue mTacticsValue = null;

    protected override void Start()
    {
	    mCheck = UnityHelper.GetObject(transform, "Check");
        mStrengthen = UnityHelper.GetObject(transform, "Strengthen");
		mBottom = UnityHelper.GetObject(transform,"Bottom");
        mBackground = UnityHelper.Get<UITexture>(mCheck, "Center/Background");
		mClose = UnityHelper.GetButton(mBottom, "Close");

		mMenu = UnityHelper.GetObject(transform, "Menu");
		mTabCheck = UnityHelper.Get<UIToggle>(mMenu, "TabCheck");
		mTabStrengthen = UnityHelper.Get<UIToggle>(mMenu, "TabStrengthen");

		EventDelegate.Add(mTabCheck.onChange, OnChangeCheck);
		EventDelegate.Add(mTabStrengthen.onChange, OnChangeStrengthen);
		EventDelegate.Add(mClose.onClick, OnClickBack);

		// Places the bottom bar relative to screen height. For example, RealHeight 960 puts it at
		// y = -945.
		mBottom.transform.localPosition = new Vector3(0, -Config.RealHeight+15f, 0);

		// The background is stretched only on screens taller than 960.
		if (Config.RealHeight > 960f)
		{
			mBackground.height = (int)Config.RealHeight;
		}

		mBackground.transform.localPosition = new Vector3(0f, -55f, 0f);

		mModel = ModelManager.GetModel<TacticsModel>();
        //由 新建的控制器 来控制
        //传入数据资料，来设置陣法背景
        mTacticsCheckOthersOthersController = mCheck.GetComponent<TacticsCheckOthersOthersController>();
        //把陣法当前值传入新建的控制器
        mTacticsCheckOthersOthersController.SetTactics(mTacticsValue);
		base.Start();
	}

	private void OnChangeCheck()
	{
		if (mTabCheck.value)
		{
			mCheck.SetActive (true);
		    mStrengthen.SetActive(false);
		}
	}

	private void OnChangeStrengthen()
	{
		if (mTabStrengthen.value)
		{
			List<TacticsValue> tacticsList = mModel.GetAllCombineTactics();
			if (tacticsList.Count == 0)
			{
				// Without any combined tactic, the tabs flip back to Check and an alert is shown.
				mTabStrengthen.value = false;
				mTabCheck.value = true;
				LabelAlert.Show("請先啟用一個陣法!");
				return;
			}

			mCheck.SetActive (false);
			mStrengthen.SetActive(true);
		}
	}

	private void OnClickBack()
	{
		OnClickClose();
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{

            if (NavigationHelper.HasFlag("Tactics"))
            {
                NavigationHelper.RemoveFlag("Tactics");
            }
			
			// Model state is cleared when the popup is destroyed.
			mModel.Clear();
			mModel = null; 
		}
	}

	private void OnClickClose()
	{
		Destroy (gameObject);
	}

	public static void Show(TacticsValue value, int userId)
	{
		if (mInstance == null)
		{
		    GameObject go = AssetManager.LoadAtModule("TacticsCheckOthersPopup", "Tactics");
		    GameObject instance = Instantiate(go) as GameObject;
		    PopupManager.AddPopup(instance);
		    instance.transform.localPosition = new Vector3(0, 550f, 0);
		    BoxCollider co = instance.GetComponent<BoxCollider>();
		    co.center = new Vector3(0, -580f, 0);
		    mInstance = instance.GetComponent<TacticsCheckOthersPopup>();
		}
			// The tactic and Data are set even when the popup is reused. The Check controller
			// reads the tactic only during Start.
			mTacticsValue = value;
		    mInstance.Data = value;

	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.OnClickClose();
			// Resetting the reference lets the next Show build a new popup.
			mInstance = null;
		}
	}
}
