/*
 * Wraps the fate socket messages: commands (5,1) and (5,2) request the fate list and a level-up.
 * Their registered callbacks store the returned FateValue and notify observers by event name.
 * While isAfterBattle is set, a list response only checks whether a level-up is affordable instead
 * of notifying.
 */
using UnityEngine;
using System.Collections.Generic;

public class FateModel : Model
{
	SocketManager mSocketManager;
	public FateValue fateValue;
	public bool isAfterBattle;
	public FateModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(5, 1, GetFateListCallback, true);
		mSocketManager.RegisterCallback(5, 2, UpFateLevelCallback, true);
	}

	void GetFateListCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{
			fateValue = ObjectHelper.Get<FateValue>(response);
			if(isAfterBattle)
				CheckCanLevelUpFate(fateValue.star);
			else 
				NotifyAnObserver("get_fate_list_succeed", fateValue);
		}
	}

	void UpFateLevelCallback(ASObject response, ASObject request)
	{
		ActionResult mActionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(ActionResult.Check(response["actionResult"], false)) {
			fateValue = ObjectHelper.Get<FateValue>(response);
			GlobalModel mGlobalModel = ModelManager.GetModel<GlobalModel>();
			// The main hero's cached attributes are invalidated before observers refresh the
			// attribute display.
			HeroHelper.InvalidateAttributeCache(mGlobalModel.GetMainHero().htid);
			NotifyAnObserver("up_fate_level_succeed", fateValue);
		} else {
			// On failure the server message is shown, and observers get "up_fate_level_defail"
			// with null data.
			LabelAlert.Show(mActionResult.msg, null);
			NotifyAnObserver("up_fate_level_defail", null);
		}
	}

	/// <summary>
	/// Returns the first XmlFate in table order with the "79" marker, or null if there is none.
	/// </summary>
	public XmlFate GetEvolutionPosition()
	{
		List<XmlFate> mxmlFate = XmlModel.GetAll<XmlFate>();
		for(int i = 0; i < mxmlFate.Count; i++)
		{
			if(mxmlFate[i].fate_supply_c == "79")
			{
				return mxmlFate[i];
			}
		}
		return null;
	}

	public XmlFate GetUnionEvolutionPosition()
	{
		List<XmlFate> mxmlFate = XmlModel.GetAll<XmlFate>();
		for(int i = 0; i < mxmlFate.Count; i++)
		{
			if(mxmlFate[i].fate_supply_c == "80")
			{
				return mxmlFate[i];
			}
		}
		return null;
	}

	public void CheckCanLevelUpFate(int star)
	{		
		// Compares stars against the star cost of the user's current fate level. When affordable,
		// it raises the Training city flag and ext_icon slot 7, and isAfterBattle is cleared
		// either way.
		XmlFate mFateLevelUp = XmlModel.Get<XmlFate>(GlobalModel.GetUser().fate_lv);
		if(mFateLevelUp != null && star >= mFateLevelUp.star_cost)
		{
			CityModel mCityModel = ModelManager.GetModel<CityModel>();
			mCityModel.UpdateFlag("Training", true, 0);
			GlobalModel.GetUser().ext_icon[7] = 1;
		}
		isAfterBattle = false;
	}

	public void DoGetFateList()
	{
		mSocketManager.PushMessage(5, 1, null);
	}

	public void DoFateLevelUp()
	{
		mSocketManager.PushMessage(5, 2, null);
	}
}
