/*
 * Switches between the Check and Strengthen panels through two tab toggles, and refuses Strengthen
 * while the model has no combined tactics. On destroy it removes the "Tactics" navigation flag if
 * present and clears the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsController : UIScriptBehaviour 
{
    private GameObject mCheck;
    private GameObject mStrengthen;
	private GameObject mMenu;

	private UIToggle mTabCheck;
	private UIToggle mTabStrengthen;

	private TacticsModel mModel;

    protected override void Start()
    {
	    mCheck = UnityHelper.GetObject(transform, "Check");
        mStrengthen = UnityHelper.GetObject(transform, "Strengthen");

		mMenu = UnityHelper.GetObject(transform, "Menu");
		mTabCheck = UnityHelper.Get<UIToggle>(mMenu, "TabCheck");
		mTabStrengthen = UnityHelper.Get<UIToggle>(mMenu, "TabStrengthen");

		EventDelegate.Add(mTabCheck.onChange, OnChangeCheck);
		EventDelegate.Add(mTabStrengthen.onChange, OnChangeStrengthen);

		mModel = ModelManager.GetModel<TacticsModel>();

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
				LabelAlert.Show("請先啟用一個陣法!");
				// Sets each tab's UIToggledObjects state along with its toggle value, so the
				// objects it toggles match the reverted tabs.
				UIToggledObjects t = mTabStrengthen.GetComponent<UIToggledObjects>();
				t.Set(false);
				mTabStrengthen.value = false;
				t = mTabCheck.GetComponent<UIToggledObjects>();
				t.Set(true);
				mTabCheck.value = true;
				return;
			}

			mCheck.SetActive (false);
			mStrengthen.SetActive(true);
		}
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{
            if (NavigationHelper.HasFlag("Tactics"))
            {
                NavigationHelper.RemoveFlag("Tactics");
            }
			
			mModel.Clear();
			mModel = null; 
		}
	}
}
