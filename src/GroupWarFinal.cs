/*
 * Drives the final-stage group war map screen: it shows city, stronghold and palace buildings,
 * keeps them current by polling the GroupWarModel on a repeating timer, and opens detail, fight
 * and review panels when they are clicked. Start picks the stage from `type` (1, 2 or other),
 * fires the first request and registers model observers; the observer callbacks then push the
 * returned data into the building renderers kept in mBuildings. Clicking a fight stores the chosen
 * city, round and place in mClick* fields so that later "MatchFinish" refreshes can re-request the
 * same fight. mFighting is one shared fight panel reused by the stronghold and palace paths, and
 * OnDestroy removes every timer and observer that the screen can register.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupWarFinal : UIScriptBehaviour
{
	/// <summary>
	/// Selects the stage: 1 and 2 pick the first two stages, and any other value falls through to
	/// the palace stage in Start and TimerHanlder.
	/// </summary>
	public int type;

	private GameObject mCity;
	private GameObject mStronghold;
	private GameObject mPalace;
	/// <summary>
	/// Building renderers keyed by city id; the same keys look up XmlGvGCity names and match the
	/// cityid of server data.
	/// </summary>
	private Dictionary<int,UIGroupWarFinalBuildingRender> mBuildings;

	private GroupWarCityInfo mCityInfo;
	private GroupWarStrongholdInfo mStrongholdInfo;
	private GroupWarPalaceInfo mPalaceInfo;
	private GroupWarFinalFighting mFighting;
	private GameObject mPalaceFight1;
	private GameObject mPalaceFight2;
	private GameObject mPalaceFight3;
	private UIButton mParty;
	private GameObject[] mArrows;

	private GameObject mOtherNavigations;
	private GameObject mOtherButtons;

	private UILabel mTips;

	private GameObject mFinalEncounter;
	private UILabel mFinalTime;
	private UILabel mFinalName1;
	private UILabel mFinalName2;
	private UIPatternItemRenderer mFinalTeam1;
	private UIPatternItemRenderer mFinalTeam2;
	private GameObject mFinalVS;

	/// <summary>
	/// Last selected city, round and place; the fight handlers reuse them to re-request and to fill
	/// the fight messager.
	/// </summary>
	private int mClickCityID;
	private int mClickRound;
	private int mClickType;

	/// <summary>
	/// Set from the last fight report; if true, the next "MatchFinish" closes the fight panel
	/// instead of requesting again.
	/// </summary>
	private bool mFightFinish;

	private GroupWarModel mModel;

	protected override void Start()
	{
		GameObject top = UnityHelper.GetObject(transform,"Top");
		GameObject center = UnityHelper.GetObject(transform,"Center");
		mCity = UnityHelper.GetObject(center,"City");
		mStronghold = UnityHelper.GetObject(center,"Stronghold");
		mPalace = UnityHelper.GetObject(center,"Palace");
		mParty = UnityHelper.GetButton(mPalace,"Master/Party");

		mFinalEncounter = UnityHelper.GetObject(center,"Palace/Encounter");
		mFinalTime = UnityHelper.GetLabel(mFinalEncounter,"Time/Label");
		mFinalName1 = UnityHelper.GetLabel(mFinalEncounter,"Team1/Name");
		mFinalName2 = UnityHelper.GetLabel(mFinalEncounter,"Team2/Name");
		mFinalTeam1 = UnityHelper.Get<UIPatternItemRenderer>(mFinalEncounter,"Team1/Pattern");
		mFinalTeam2 = UnityHelper.Get<UIPatternItemRenderer>(mFinalEncounter,"Team2/Pattern");
		mFinalVS = UnityHelper.GetObject(mFinalEncounter,"Sprite");
		
		UIButton rank = UnityHelper.GetButton(top,"Rank");
		UIButton record = UnityHelper.GetButton(top,"Record");
		UIButton chat = UnityHelper.GetButton(top,"Chat");
		UIButton review = UnityHelper.GetButton(top,"More/Review");
		UIButton back = UnityHelper.GetButton(top,"Back");
		EventDelegate.Add(rank.onClick,OnClickRank);
		EventDelegate.Add(record.onClick,OnClickRecord);
		EventDelegate.Add(chat.onClick,OnClickChat);
		EventDelegate.Add(review.onClick,OnClickReview);
		EventDelegate.Add(back.onClick,OnClickBack);
		EventDelegate.Add(mParty.onClick,OnClickParty);
        
		mPalaceFight1 = UnityHelper.GetObject(mPalace,"Fighting1");
		mPalaceFight2 = UnityHelper.GetObject(mPalace,"Fighting2");
		mPalaceFight3 = UnityHelper.GetObject(mPalace,"Fighting");
        UIEventListener.Get(mPalaceFight1).onClick = OnClickPalaceFight;
        UIEventListener.Get(mPalaceFight2).onClick = OnClickPalaceFight;
        UIEventListener.Get(mPalaceFight3).onClick = OnClickPalaceFight;

		mTips = UnityHelper.GetLabel(top,"Label");

		mOtherNavigations = UnityHelper.GetObject(transform,"Top/More/OtherNavigations");
		mOtherButtons = UnityHelper.GetObject(mOtherNavigations,"Buttons");
		GameObject mask = UnityHelper.GetObject(mOtherNavigations,"Overlay");
		UIButton rankReview = UnityHelper.GetButton(mOtherButtons,"Rank");
		UIButton competitionReview = UnityHelper.GetButton(mOtherButtons,"Competition");
		UIButton participationReview = UnityHelper.GetButton(mOtherButtons,"Participation");
		UIEventListener.Get(mask).onClick = OnClickOverlay;
		EventDelegate.Add(rankReview.onClick,OnClickRankReview);
		EventDelegate.Add(competitionReview.onClick,OnClickCompetiontionReview);
		EventDelegate.Add(participationReview.onClick,OnClickParticipationReview);

		//占领方的箭头
		mArrows = new GameObject[4];
		for(int i = 0;i < 4;i++){
			mArrows[i] = UnityHelper.GetObject(mPalace,"Arrow/Arrow" + (i + 1));
		}

		mBuildings = new Dictionary<int, UIGroupWarFinalBuildingRender>();
		// Children are taken in hierarchy order, so the first four renderers found map to ids
		// 100001 to 100004; fewer than four children would make the Add calls throw.
		UIGroupWarFinalBuildingRender[] cityList = mCity.GetComponentsInChildren<UIGroupWarFinalBuildingRender>(true);
		for(int i = 0;i < cityList.Length;i++){
			UIEventListener.Get(cityList[i].gameObject).onClick = OnClickCity;
		}
		mBuildings.Add(100001,cityList[0]);
		mBuildings.Add(100002,cityList[1]);
		mBuildings.Add(100003,cityList[2]);
		mBuildings.Add(100004,cityList[3]);
	
		UIGroupWarFinalBuildingRender[] strongholdList = mStronghold.GetComponentsInChildren<UIGroupWarFinalBuildingRender>(true);
		for(int i = 0;i < strongholdList.Length;i++){
			UIEventListener.Get(strongholdList[i].gameObject).onClick = OnClickStronghold;
		}
		mBuildings.Add(100005,strongholdList[0]);
		mBuildings.Add(100006,strongholdList[1]);
		mBuildings.Add(100007,strongholdList[2]);
		mBuildings.Add(100008,strongholdList[3]);
	
		UIGroupWarFinalBuildingRender palaceList = mPalace.GetComponent<UIGroupWarFinalBuildingRender>();
		UIEventListener.Get(mPalace).onClick = OnClickPalace;
		mBuildings.Add(100009,palaceList);

		mModel = ModelManager.GetModel<GroupWarModel>();
		// Each observer added here has a matching RemoveObserver in OnDestroy; keep the two lists
		// in step.
		mModel.AddObserver("GetCityMasterSucceed",OnGetCityMasterSucceed);
		mModel.AddObserver("GetStrongholdMasterSucceed",OnGetStrongholdMasterSucceed);
		mModel.AddObserver("GetStrongholdFightSucceed",OnGetStrongholdFightSucceed);
		mModel.AddObserver("GetPalaceMasterSucceed",OnGetPalaceMasterSucceed);
		mModel.AddObserver("GetPalaceInfoSucceed",OnGetPalaceInfoSucceed);
		mModel.AddObserver("GetPalaceFightSucceed",OnGetPalaceFightSucceed);
		mModel.AddObserver("GetPalacePartySucceed",OnGetPalacePartySucceed);
		mModel.AddObserver("TimeFinish",OnTimeFinish);

		// Each stage sends its first request at once, sets the model day (4, 5 or 6) used by
		// GetDayStatus, and flashes a highlight over the active area.
		if(type == 1){
			mStronghold.SetActive(false);
			mModel.DoGetFinal1(0,0,1,string.Empty,string.Empty);
			mModel.Day = 4;
			ShowLight("GroupWarCityLight",mCity);
		}else if(type == 2){
			mStronghold.SetActive(true);
			mModel.DoGetFinal2(0,0,1,string.Empty);
			mModel.Day = 5;
			ShowLight("GroupWarStrongholdLight",mStronghold);
		}else{
			mStronghold.SetActive(true);
			// The palace stage unlocks the palace visually: white tint, locker hidden, arrows
			// group shown.
			UISprite sprite = UnityHelper.GetSprite(mPalace,"Sprite");
			GameObject locker = UnityHelper.GetObject(mPalace,"Locker");
			GameObject arrow = UnityHelper.GetObject(mPalace,"Arrow");
			sprite.color = Color.white;
			locker.SetActive(false);
			arrow.SetActive(true);
			mModel.DoGetFinal3(0,1,0,string.Empty);
			mModel.Day = 6;
			ShowLight("GroupWarPalaceLight",mPalace);
		}
		// Wide aspect ratios shrink all three building groups to 80% so they fit.
		if(Config.Aspect > 0.7f){
			Vector3 scale = new Vector3(0.8f,0.8f,1);
			mStronghold.transform.localScale = scale;
			mCity.transform.localScale = scale;
			mPalace.transform.localScale = scale;
		}

		// Buildings with no XmlGvGCity entry keep their prefab label text.
		foreach (KeyValuePair<int,UIGroupWarFinalBuildingRender> kvp in mBuildings){
			XmlGvGCity xmlKey = XmlModel.Get<XmlGvGCity>(kvp.Key); 
			if(xmlKey == null){
				continue;
			}
			UILabel Label = UnityHelper.GetLabel(kvp.Value,"Label");
			string temp = xmlKey.name;
			// Puts a newline between every character so the name reads vertically; for "ABC", i =
			// 2 gives "AB\nC", then i = 1 gives "A\nB\nC". Names of length 0 or 1 are left as they
			// are.
			for(int i = temp.Length - 1;i > 0;i--){
				temp = temp.Insert(i,"\n");
			}
			Label.text = temp;
		}
		//启动定时器,请求数据
		UpdateManager.GetInstance().AddTimerHandler(TimerHanlder,Config.GroupWarRequestTime,-1);
		base.Start();
	}

	private void OnDestroy()
	{
		// The null check together with mModel = null at the end keeps this cleanup from running
		// twice.
		if(mModel != null){
			UpdateManager.GetInstance().RemoveTimerHandler(TimerHanlder);
			UpdateManager.GetInstance().RemoveTimerHandler(OnStrongholdTimer);
			UpdateManager.GetInstance().RemoveTimerHandler(OnPalaceTimer);
			UpdateManager.GetInstance().RemoveTimerHandler(OnFinalTimer);
			mModel.RemoveObserver("GetCityMasterSucceed",OnGetCityMasterSucceed);
			mModel.RemoveObserver("GetStrongholdMasterSucceed",OnGetStrongholdMasterSucceed);
			mModel.RemoveObserver("GetStrongholdFightSucceed",OnGetStrongholdFightSucceed);
			mModel.RemoveObserver("GetPalaceMasterSucceed",OnGetPalaceMasterSucceed);
			mModel.RemoveObserver("GetPalaceInfoSucceed",OnGetPalaceInfoSucceed);
			mModel.RemoveObserver("GetPalaceFightSucceed",OnGetPalaceFightSucceed);
			mModel.RemoveObserver("GetPalacePartySucceed",OnGetPalacePartySucceed);
			mModel.RemoveObserver("TimeFinish",OnTimeFinish);
			mModel = null;
		}
	}	

	/// <summary>
	/// Sends the same request that Start sends for the current stage; used by the poll timer,
	/// TimeFinish and the closing of the city info panel.
	/// </summary>
	private void TimerHanlder()
	{
		if(type == 1){
			mModel.DoGetFinal1(0,0,1,string.Empty,string.Empty);
		}else if(type == 2){
			mModel.DoGetFinal2(0,0,1,string.Empty);
		}else{
			mModel.DoGetFinal3(0,1,0,string.Empty);
		}
	}

	/// <summary>
	/// Adds the highlight prefab under the parent, ping-pongs the child "Light" alpha between 0 and
	/// 1 over one second, and destroys the whole copy after four seconds.
	/// </summary>
	private void ShowLight(string name,GameObject parent)
	{
		GameObject origin = AssetManager.LoadAtModule(name,"GroupWar");
		GameObject go = NGUITools.AddChild(parent,origin);
		GameObject light = UnityHelper.GetObject(go,"Light");
		TweenAlpha tween = TweenAlpha.Begin(light,1f,1f);
		tween.from = 0f;	
		tween.style = UITweener.Style.PingPong;
		UIDelayCall.Begin(go,4f,()=>{
			GameObject.Destroy(go);
		});
	}

	/// <summary>
	/// Stores the round and place of the clicked button before requesting, so
	/// OnPalaceFightingTrigger can repeat the same DoGetFinal3 call; the two "Fighting1/2" buttons
	/// use round 4, and "Fighting" uses round 2.
	/// </summary>
	private void OnClickPalaceFight(GameObject go)
	{
		if(go == mPalaceFight1){
			mClickRound = 4;
			mClickType = 1;
			mModel.DoGetFinal3(4,1,1,string.Empty);
		}else if(go == mPalaceFight2){
			mClickRound = 4;
			mClickType = 2;
			mModel.DoGetFinal3(4,1,2,string.Empty);
		}else if(go == mPalaceFight3){
			mClickRound = 2;
			mClickType = 3;
			mModel.DoGetFinal3(2,1,3,string.Empty);
		}
	}

	/// <summary>
	/// Clicking the overlay behind the open menu runs the same toggle, which closes it.
	/// </summary>
	private void OnClickOverlay(GameObject go)
	{
		OnClickReview();
	}

	/// <summary>
	/// Each review entry first collapses the menu, then opens its panel as a child of this screen.
	/// </summary>
	private void OnClickRankReview()
	{
		OnClickReview();
		GameObject origin = AssetManager.LoadAtModule("GroupWarRankRewardReview","GroupWar");
		GameObject go = NGUITools.AddChild(gameObject,origin);
		GroupWarRankRewardReview review = go.GetComponent<GroupWarRankRewardReview>();
	}

	private void OnClickCompetiontionReview()
	{
		OnClickReview();
		GameObject origin = AssetManager.LoadAtModule("GroupWarRewardReview","GroupWar");
		GameObject go = NGUITools.AddChild(gameObject,origin);
		GroupWarRewardReview review = go.GetComponent<GroupWarRewardReview>();
		// Both reward review entries load the same prefab and differ only by this type value (2
		// here, 1 for participation).
		review.type = 2;
	}

	private void OnClickParticipationReview()
	{
		OnClickReview();
		GameObject origin = AssetManager.LoadAtModule("GroupWarRewardReview","GroupWar");
		GameObject go = NGUITools.AddChild(gameObject,origin);
		GroupWarRewardReview review = go.GetComponent<GroupWarRewardReview>();
		review.type = 1;
	}

	/// <summary>
	/// When the model reports that a time has run out, the current stage is fetched again straight
	/// away rather than waiting for the next poll.
	/// </summary>
	private void OnTimeFinish(object data)
	{
		TimerHanlder();
	}

	private void OnClickRank()
	{
		GameObject origin = AssetManager.LoadAtModule("GroupWarRank","GroupWar");
		NGUITools.AddChild(gameObject,origin);
	}

	private void OnClickRecord()
	{
		GameObject origin = AssetManager.LoadAtModule("GroupWarRecord","GroupWar");
		NGUITools.AddChild(gameObject,origin);
	}

	private void OnClickChat()
	{
		GameObject origin = AssetManager.LoadAtModule("GroupWarChat","GroupWar");
		NGUITools.AddChild(gameObject,origin);
	}

	/// <summary>
	/// Toggles the review menu: closing shrinks the buttons to zero and deactivates the menu only
	/// when the tween ends, since the true flag makes that callback fire once.
	/// </summary>
	private void OnClickReview()
	{
		if(mOtherNavigations.activeSelf){
			TweenScale tween = TweenScale.Begin(mOtherButtons,0.2f,Vector3.zero);
			tween.method = UITweener.Method.EaseOut;
			EventDelegate.Add(tween.onFinished,()=>{
				mOtherNavigations.SetActive(false);													   
			},true);
		}else{
			mOtherNavigations.SetActive(true);
			// Resets the scale before the tween so the menu grows from nothing each time it opens.
			mOtherButtons.transform.localScale = Vector3.zero;
			TweenScale tween = TweenScale.Begin(mOtherButtons,0.2f,Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		}
	}

	private void OnClickBack()
	{
		Destroy(gameObject);
	}

	private void OnClickParty()
	{
		mModel.DoCelebration();
	}

	/// <summary>
	/// Buildings whose Data has not arrived yet ignore clicks. The info panel is created once and
	/// then reused, with its close callback bound when it is created.
	/// </summary>
	private void OnClickCity(GameObject go)
	{
		UIGroupWarFinalBuildingRender building = go.GetComponent<UIGroupWarFinalBuildingRender>();
		if(building == null || building.Data == null){
			return;
		}
		if(mCityInfo == null){
			GameObject origin = AssetManager.LoadAtModule("GroupWarCityInfo","GroupWar");
			GameObject go2 = NGUITools.AddChild(gameObject,origin);
			mCityInfo = go2.GetComponent<GroupWarCityInfo>();
			mCityInfo.onTrigger = OnCloseCityInfo;
		}
		mCityInfo.Data = building.Data;
		mCityInfo.gameObject.SetActive(true);
		// Polling stops while the panel is open, so refreshes cannot change the data under it.
		UpdateManager.GetInstance().RemoveTimerHandler(TimerHanlder);
	}

	/// <summary>
	/// Fetches once at once, then restarts the repeating poll that OnClickCity stopped.
	/// </summary>
	private void OnCloseCityInfo(string type,object data)
	{
		TimerHanlder();
		UpdateManager.GetInstance().AddTimerHandler(TimerHanlder,Config.GroupWarRequestTime,-1);
	}

	private void OnClickStronghold(GameObject go)
	{
		UIGroupWarFinalBuildingRender building = go.GetComponent<UIGroupWarFinalBuildingRender>();
		if(building == null || building.Data == null){
			return;
		}
		// Flag 1 requests the fight for this city, flag 2 opens the owner panel, and any other
		// flag shows the reused info panel.
		GroupWarBuildingInfoValue value = building.Data as GroupWarBuildingInfoValue;
		if(value.flag == 1){
			// Remembered so that "MatchFinish" and the messager in OnGetStrongholdFightSucceed use
			// the same city.
			mClickCityID = value.cityid;
			mModel.DoGetFinal2(value.cityid,1,1,string.Empty);
		}else if(value.flag == 2){
			GameObject origin = AssetManager.LoadAtModule("GroupWarStrongholdMaster","GroupWar");
			GameObject go2 = NGUITools.AddChild(gameObject,origin);
			GroupWarFinalStrongholdMaster master = go2.GetComponent<GroupWarFinalStrongholdMaster>();
			master.cityID = value.cityid;
		}else{
			if(mStrongholdInfo == null){
				GameObject origin = AssetManager.LoadAtModule("GroupWarStrongholdInfo","GroupWar");
				GameObject go2 = NGUITools.AddChild(gameObject,origin);
				mStrongholdInfo = go2.GetComponent<GroupWarStrongholdInfo>();
			}
			mStrongholdInfo.Data = building.Data;
			mStrongholdInfo.gameObject.SetActive(true);
		}
	}

	private void OnClickPalace(GameObject go)
	{
 		// Unlike the city and stronghold handlers, this one does not check for missing Data before
 		// showing the panel.
 		UIGroupWarFinalBuildingRender building = go.GetComponent<UIGroupWarFinalBuildingRender>();
		if(mPalaceInfo == null){
			GameObject origin = AssetManager.LoadAtModule("GroupWarPalaceInfo","GroupWar");
			GameObject go2 = NGUITools.AddChild(gameObject,origin);
			mPalaceInfo = go2.GetComponent<GroupWarPalaceInfo>();
		}
		mPalaceInfo.Data = building.Data;
		mPalaceInfo.gameObject.SetActive(true);
	}

	/// <summary>
	/// Copies each returned building into its renderer, skipping ids not in mBuildings.
	/// </summary>
	private void OnGetCityMasterSucceed(object data)
	{
		List<GroupWarBuildingInfoValue> buildings = data as List<GroupWarBuildingInfoValue>;
		for(int i = 0;i < buildings.Count;i++){
			if(mBuildings.ContainsKey(buildings[i].cityid)){
				mBuildings[buildings[i].cityid].Data = buildings[i];
			}
		}
		// The tips label is only changed when every returned building has flag 2; it is then shown
		// if the model day status is 1 and the local hour is before 22. An empty list leaves it
		// unchanged.
		if(buildings.Count > 0){
			bool hasNo = true;
			for(int i = 0;i < buildings.Count;i++){
				if(buildings[i].flag != 2){
					hasNo = false;
					break;
				}
			}
			if(hasNo){
				System.DateTime now = System.DateTime.Now;
				int temp = mModel.GetDayStatus(mModel.Day);
				mTips.gameObject.SetActive(temp == 1 && now.Hour < 22);
			}
		}		
	}

	private void OnGetStrongholdMasterSucceed(object data)
	{
		List<GroupWarBuildingInfoValue> buildings = data as List<GroupWarBuildingInfoValue>;
		for(int i = 0;i < buildings.Count;i++){
			if(mBuildings.ContainsKey(buildings[i].cityid)){
				// The sign status is set before Data, so the renderer already has it when Data is
				// assigned.
				mBuildings[buildings[i].cityid].SetSignStatus(mModel.FinalSignStatus);
				mBuildings[buildings[i].cityid].Data = buildings[i];
			}
		}

		if(buildings.Count > 0){
			bool hasNo = true;
			for(int i = 0;i < buildings.Count;i++){
				if(buildings[i].flag != 2){
					hasNo = false;
					break;
				}
			}
			if(hasNo){
				System.DateTime now = System.DateTime.Now;
				int temp = mModel.GetDayStatus(mModel.Day);
				mTips.gameObject.SetActive(temp == 1 && now.Hour < 22);
			}
		}
	}

	private void OnGetPalaceMasterSucceed(object data)
	{
		List<GroupWarBuildingInfoValue> buildings = data as List<GroupWarBuildingInfoValue>;
		for(int i = 0;i < buildings.Count;i++){
			if(mBuildings.ContainsKey(buildings[i].cityid)){
				// Marks the renderer as the palace variant before Data is assigned.
				mBuildings[buildings[i].cityid].isPalace = true;
				mBuildings[buildings[i].cityid].Data = buildings[i];
			}
		}
	}

	private void OnGetPalaceInfoSucceed(object data)
	{
		List<GroupWarGroupInfoValue> buildings = data as List<GroupWarGroupInfoValue>;

		List<GroupWarGroupInfoValue> infos = new List<GroupWarGroupInfoValue>();
		List<GroupWarGroupInfoValue> bosses = new List<GroupWarGroupInfoValue>();
		GroupWarGroupInfoValue winner = null;
		// Splits entries by pos: pos 4 with place 0 are the siege fights, pos 2 are the palace
		// contenders, and pos 1 is the winner. If several have pos 1, the last one is kept.
		for(int i = 0;i < buildings.Count;i++){
			//攻城战
			if(buildings[i].pos == 4 && buildings[i].place == 0){
				infos.Add(buildings[i]);
			}else if(buildings[i].pos == 2){
				bosses.Add(buildings[i]);
			}else if(buildings[i].pos == 1){
				winner = buildings[i];
			}
		}

		// All arrows are hidden first, so only those matched in this response stay visible.
		for(int i = 0;i < mArrows.Length;i++){
			mArrows[i].SetActive(false);
		}

		// A siege with finish 2 shows its arrow only when its unique also appears among the
		// contenders. For example, cityid 100003 gives 100003 % 100000 - 1 = 2, so Arrow3 lights;
		// ids outside 0 to 3 are ignored.
		for(int i = 0;i < infos.Count;i++){
			if(infos[i].finish == 2){
				bool b = false;
				for(int j = 0;j < bosses.Count;j++){
					if(bosses[j].unique == infos[i].unique){
						b = true;
					}
				}
				//箭头显示
				if(b){
					int id = infos[i].cityid % 100000 - 1;
					if(id >= 0 && id < 4){
						mArrows[id].SetActive(true);
					}
				}
			}
		}

		// Only cities 100001 and 100003 have their own fight buttons, each visible while its entry
		// has finish 1.
		for(int i = 0;i < infos.Count;i++){
			if(infos[i].cityid == 100001){
				mPalaceFight1.SetActive(infos[i].finish == 1);				
			}else if(infos[i].cityid == 100003){
				mPalaceFight2.SetActive(infos[i].finish == 1);
			}
		}
		// The final fight button appears only after the final countdown has ended and at least one
		// contender reports finish 1. This block never hides it; only the winner branch does.
		if(mModel.FinalTime <= 0){
			for(int i = 0;i < bosses.Count;i++){
				if(bosses[i].finish == 1){
					mPalaceFight3.SetActive(true);
					break;
				}
			}
		}

		// A winner is drawn as the palace owner by building a flag-2 building value from the group
		// data. The party button is hidden when PartyStatus is 0, clickable only at 1, and
		// labelled as attended at 2.
		if(winner != null){
			mPalaceFight3.SetActive(false);
			GroupWarBuildingInfoValue value = new GroupWarBuildingInfoValue();
			value.family_name = winner.family_name;
			value.platformid = winner.platformid;
			value.pattern = winner.pattern;
			value.cityid = winner.cityid;
			value.flag = 2;
			UILabel Label = UnityHelper.GetLabel(mParty,"Label");
			Label.text = mModel.PartyStatus == 2?"已赴宴":"慶功宴"; 
			mParty.gameObject.SetActive(mModel.PartyStatus > 0);
			mParty.isEnabled = mModel.PartyStatus == 1;
			if(mBuildings.ContainsKey(value.cityid)){
				mBuildings[value.cityid].Data = value;
			}

			System.DateTime now = System.DateTime.Now;
			int temp = mModel.GetDayStatus(mModel.Day);
			mTips.gameObject.SetActive(temp == 1 && now.Hour < 22);
			mFinalEncounter.SetActive(false);
		}else if(bosses.Count > 1){
			mFinalEncounter.SetActive(true);
			mFinalVS.SetActive(!mPalaceFight3.activeSelf);
			for(int i = 0;i < bosses.Count;i++){
				if(bosses[i].cityid < 100003){
					mFinalName1.text = bosses[i].family_name;
					mFinalTeam1.Data = bosses[i].pattern;
					mFinalTeam1.transform.parent.gameObject.SetActive(true);
				}else{
					mFinalName2.text = bosses[i].family_name;
					mFinalTeam2.Data = bosses[i].pattern;
					mFinalTeam2.transform.parent.gameObject.SetActive(true);
				}
			}
		}
		// Removing before adding keeps repeated responses from stacking several one-second
		// countdowns.
		if(mModel.FinalTime > 0){
			mFinalTime.transform.parent.gameObject.SetActive(true); 
			mFinalTime.text = TimeHelper.GetString(mModel.FinalTime);
			UpdateManager.GetInstance().RemoveTimerHandler(OnFinalTimer);
			UpdateManager.GetInstance().AddTimerHandler(OnFinalTimer,1f,-1);
		}
	}

	/// <summary>
	/// Counts the model's FinalTime down once per second and stops at zero or below; it does not
	/// hide the time label.
	/// </summary>
	private void OnFinalTimer()
	{
		mModel.FinalTime --;
		mFinalTime.text = TimeHelper.GetString(mModel.FinalTime);
		if(mModel.FinalTime <= 0){
			UpdateManager.GetInstance().RemoveTimerHandler(OnFinalTimer);
		}
	}

	private void OnGetPalaceFightSucceed(object data)
	{
		List<GroupWarReportValue> values = data as List<GroupWarReportValue>;
		// One fight panel is created lazily under "Center" and shared with the stronghold path.
		// After Destroy, Unity's == null makes this create a new one on the next response.
		if(mFighting == null){
			GameObject parent = UnityHelper.GetObject(transform,"Center");
			GameObject origin = AssetManager.LoadAtModule("GroupWarFinalFighting","GroupWar");
			GameObject go = NGUITools.AddChild(parent,origin);
			mFighting = go.GetComponent<GroupWarFinalFighting>();
		}

		// A positive CountTime means the fight has not started, so a one-second countdown runs;
		// OnPalaceTimer fires "MatchFinish" when it reaches zero.
		if(mModel.CountTime > 0){
			UpdateManager.GetInstance().RemoveTimerHandler(OnPalaceTimer);
			UpdateManager.GetInstance().AddTimerHandler(OnPalaceTimer,1f,-1);
			mFighting.SetCountTime(mModel.CountTime);
		}else if(values.Count > 0){
			GroupWarReportValue prev = mFighting.Data as GroupWarReportValue;
			// A report whose bkey matches the one already shown, or one marked dayend 1, counts as
			// finished: an alert is shown and the panel is closed. The early return also skips the
			// messager setup below.
			bool b = (prev != null && prev.bkey == values[0].bkey);
			if(values[0].dayend == 1 || b){
				mFightFinish = false;
				LabelAlert.Show("本場家族對戰已結束");
				if(mFighting != null){
					Destroy(mFighting.gameObject);					
				}
				return;
			}
			mFightFinish = values[0].dayend == 1;
			mFighting.Data = values[0];
			mFighting.onTrigger = OnPalaceFightingTrigger;
		}else{

			mFighting.SetCountTime(0);
			UIDelayCall.Begin(mFighting.gameObject,1f,()=>{
				OnPalaceFightingTrigger("MatchFinish",null);
			});
		}
		// The messager gets day 6, the last clicked city and the clicked palace place (1, 2 or 3).
		GroupWarMessager messager = mFighting.GetMessager();
		messager.day = 6;
		messager.cityid = mClickCityID;
		messager.place = mClickType;
	}

	private void OnGetPalacePartySucceed(object data)
	{
		GameObject origin = AssetManager.LoadAtModule("GroupWarFinalWinner","GroupWar");
		GameObject go = NGUITools.AddChild(gameObject,origin);
		GroupWarFinalWinner win = go.GetComponent<GroupWarFinalWinner>();
		win.Data = data;
	}

	/// <summary>
	/// Same flow as the palace version, but without the repeated-bkey check; it uses day 5 and
	/// place 0 for the messager.
	/// </summary>
	private void OnGetStrongholdFightSucceed(object data)
	{
		List<GroupWarReportValue> values = data as List<GroupWarReportValue>;
		if(mFighting == null){
			GameObject parent = UnityHelper.GetObject(transform,"Center");
			GameObject origin = AssetManager.LoadAtModule("GroupWarFinalFighting","GroupWar");
			GameObject go = NGUITools.AddChild(parent,origin);
			mFighting = go.GetComponent<GroupWarFinalFighting>();
		}

		if(mModel.CountTime > 0){
			UpdateManager.GetInstance().RemoveTimerHandler(OnStrongholdTimer);
			UpdateManager.GetInstance().AddTimerHandler(OnStrongholdTimer,1f,-1);
			mFighting.SetCountTime(mModel.CountTime);
		}else if(values.Count > 0){
			if(values[0].dayend == 1){
				mFightFinish = false;
				LabelAlert.Show("本場家族對戰已結束");
				if(mFighting != null){
					Destroy(mFighting.gameObject);					
				}
				return;
			}
			mFightFinish = values[0].dayend == 1;
			mFighting.Data = values[0];
			mFighting.onTrigger = OnStrongholdFightingTrigger;
		}else{
			mFighting.SetCountTime(0);
			UIDelayCall.Begin(mFighting.gameObject,1f,()=>{
				OnStrongholdFightingTrigger("MatchFinish",null);
			});
		}
		GroupWarMessager messager = mFighting.GetMessager();
		messager.day = 5;
		messager.cityid = mClickCityID;
		messager.place = 0;
	}

	/// <summary>
	/// Decrements the shared CountTime. At exactly zero it stops itself and triggers "MatchFinish"
	/// before the panel shows the new value.
	/// </summary>
	private void OnPalaceTimer()
	{
		mModel.CountTime --;
		if(mModel.CountTime == 0){
			UpdateManager.GetInstance().RemoveTimerHandler(OnPalaceTimer);
			OnPalaceFightingTrigger("MatchFinish",null);
		}
		if(mFighting != null){
			mFighting.SetCountTime(mModel.CountTime);
		}
	}

	private void OnStrongholdTimer()
	{
		mModel.CountTime --;
		if(mModel.CountTime == 0){
			UpdateManager.GetInstance().RemoveTimerHandler(OnStrongholdTimer);
			OnStrongholdFightingTrigger("MatchFinish",null);
		}	
		if(mFighting != null){
			mFighting.SetCountTime(mModel.CountTime);
		}
	}

	/// <summary>
	/// "MatchFinish" either closes the panel, when the last report was final, or requests the same
	/// city's fight again. "CheckReport" replays the battle of the given report through
	/// BattleModel.
	/// </summary>
	private void OnStrongholdFightingTrigger(string type,object data)
	{
		if(type == "MatchFinish"){
			if(mFightFinish){
				mFightFinish = false;
				LabelAlert.Show("本場家族對戰已結束");
				if(mFighting != null){
					Destroy(mFighting.gameObject);	
				}
			}else{
				mModel.DoGetFinal2(mClickCityID,1,1,string.Empty); 
			}
		}else if(type == "CheckReport"){
			BattleModel battleModel = ModelManager.GetModel<BattleModel>();
			GroupWarReportValue report = data as GroupWarReportValue;
			battleModel.StartGroupWarReportBattle(report.bkey);	
		}
	}

	/// <summary>
	/// Mirrors the stronghold trigger, but the refresh repeats the palace request using the stored
	/// round and place.
	/// </summary>
	private void OnPalaceFightingTrigger(string type,object data)
	{
		if(type == "MatchFinish"){
			if(mFightFinish){
				mFightFinish = false;
				LabelAlert.Show("本場家族對戰已結束");
				if(mFighting != null){
					Destroy(mFighting.gameObject);					
				}
				return;
			}
			mModel.DoGetFinal3(mClickRound,1,mClickType,string.Empty); 	
		}else if(type == "CheckReport"){
			BattleModel battleModel = ModelManager.GetModel<BattleModel>();
			GroupWarReportValue report = data as GroupWarReportValue;
			battleModel.StartGroupWarReportBattle(report.bkey);	
		}
	}
}
