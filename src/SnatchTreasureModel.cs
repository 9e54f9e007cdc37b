/*
 * Holds the snatch-treasure state shared by the views, and speaks to the server over socket module
 * 16. The constructor registers one callback for each sub-id from 1 to 6. Each Do method pushes a
 * request on the matching sub-id, except DoSnatchTreasure, which hands off to BattleModel. The
 * callbacks store the decoded reply and raise a named observer event. The Get methods build
 * ListCollections from the stored replies for the list views. The Get methods are called only
 * after the matching reply has arrived. The selection state lives in selectTreasure, and
 * GetOneKeyComposeCount, UpdateSelected and GetTreasureByType all read it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SnatchTreasureModel : Model
{

	/// <summary>
	/// Holds the treasures of the last type passed to GetTreasureByType. UpdateSelected and
	/// GetNowTreasureListCollection work on this same collection.
	/// </summary>
	private ListCollection mTreasureCollection;
	private ListCollection mEnemyCollection;
	private ListCollection mOneKeyRewardCollection;

	public SnatchTreasureValue snatchTreasureValue;
	public SnatchTreasureIndianaListValue snatchTreasureIndianaListValue;
	public SnatchTreasureItemValue selectTreasure;
	public TreasureValue treasureValue;
	/// <summary>
	/// The fragment id of the last DoGetIndianaList call. It is set before the request, so a
	/// refresh can ask for the same fragment again.
	/// </summary>
	public int selectFragId;
	public SnatchTreasureStartStealValue snatchTreasureStartStealValue;
	public List<SnatchTreasureOneKeyRewardItemValue> snatchTreasureOneKeyRewardList;
	private	 SocketManager   mSocketManager;
	public   bool  isHasNowTreasure = false;
	public bool isOneKeyCompose = false;

	public SnatchTreasureModel()
	{
		mSocketManager = SocketManager.GetInstance();
		treasureValue   = new TreasureValue();
		mSocketManager.RegisterCallback(16,1,GetFragmentListCallback,true);
		mSocketManager.RegisterCallback(16,2,GetIndianaListCallback,true);
		mSocketManager.RegisterCallback(16,3,StartStealCallback,true);
		mSocketManager.RegisterCallback(16,4,OpenNowarCallback,true);
		mSocketManager.RegisterCallback(16,5,OneClickCallback,true);
		mSocketManager.RegisterCallback(16,6,FragmentSynthesisCallback,true);
	}

	//获取法宝碎片列表
	public void GetFragmentListCallback(ASObject response,ASObject request)
	{
		// A failed check returns before anything is stored, so the earlier snatchTreasureValue and
		// its observers stay as they were.
		if(!ActionResult.Check(response["actionResult"] , true))
			return;
		snatchTreasureValue = ObjectHelper.Get<SnatchTreasureValue>(response);
		NotifyAnObserver("get_fragment_list_succeed",snatchTreasureValue);
	}

	//获取夺宝对手列表
	public void GetIndianaListCallback(ASObject response,ASObject request)
	{
		if(!ActionResult.Check(response["actionResult"] , true))
			return;
		snatchTreasureIndianaListValue = ObjectHelper.Get<SnatchTreasureIndianaListValue>(response);
		NotifyAnObserver("get_indiana_list_succeed",snatchTreasureIndianaListValue);
	}

	//开始抢夺
	public void StartStealCallback(ASObject response,ASObject request)
	{
		BattleFightValue battleFightValue = response["data"] as BattleFightValue;
		if(battleFightValue.actionResult.result == 1)
		{ 
			// Observers receive only whether get_frag is positive, not the battle data.
			NotifyAnObserver("start_steal_succeed", battleFightValue.get_frag > 0);
		}else{
			LabelAlert.Show(battleFightValue.actionResult.msg);
		}
	}
	
	//开启免战
	public void OpenNowarCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], false))
		{
			ActionResult _SDR=ObjectHelper.Get<ActionResult>(response["actionResult"]);
			LabelAlert.Show(_SDR.msg);
			// Copies the server's new num into the stored fragment-list value. The observer
			// receives the response's times value.
			snatchTreasureValue.num=(int)response["num"];
			NotifyAnObserver("open_no_war_succeed",response["times"]);
		}else{
			ActionResult _SDR=ObjectHelper.Get<ActionResult>(response["actionResult"]);
			LabelAlert.Show(_SDR.msg);
		}
	}
	
	//一键夺宝
	public void OneClickCallback(ASObject response,ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(ActionResult.Check(response["actionResult"], false))
		{
			snatchTreasureOneKeyRewardList = ObjectHelper.Get<List<SnatchTreasureOneKeyRewardItemValue>>(response["oneclick"]);
			NotifyAnObserver("one_click_succeed",snatchTreasureOneKeyRewardList);
		}else if(actionResult.status == 0){
			LabelAlert.Show(actionResult.msg);
		}
	}

	//合成法宝
	public void FragmentSynthesisCallback(ASObject response,ASObject request)
	{
		// The result is checked on the whole response here, unlike the other callbacks. Both
		// branches end by clearing isOneKeyCompose.
		if(ActionResult.Check(response,false))
		{
			treasureValue.item_id = selectTreasure.treaid;
			int num = (int)request["num"];

			//合成数量已达上限
			if(GetOneKeyComposeCount() == num)
			{
				// The count is computed from selectTreasure's fragment numbers, which this method
				// does not update. If 2 can be composed and 2 were requested, observers are told
				// composing is no longer possible.
				NotifyAnObserver("update_treasure_compose_state",false);
			}

			NotifyAnObserver("fragment_synthesis_succeed",num);
		}else{
			ActionResult _SDR=ObjectHelper.Get<ActionResult>(response);
			LabelAlert.Show(_SDR.msg);
			NotifyAnObserver("fragment_synthesis_defail",null);
		}
		isOneKeyCompose = false;
	}

	public void UpdateSelected(SnatchTreasureItemValue value){
		// Reselecting the same instance skips the clear and the notify.
		if (this.selectTreasure == value) {
			return;
		}
		for (int i = 0; i < mTreasureCollection.Count; i++) {
			SnatchTreasureItemValue item = mTreasureCollection[i] as SnatchTreasureItemValue;
			item.isSelected = false;
			mTreasureCollection.UpdateItem(item);
		}
		
		selectTreasure = value;
		selectTreasure.isSelected = true;
		mTreasureCollection.UpdateItem(selectTreasure);
		
		//检查碎片数量是否达到合成数量
		bool isCanCompose = true;
		
		for(int j = 0; j < selectTreasure.frag.Count; j++)
		{
			// Any fragment with num 0 or less disables composing. An empty frag list leaves it
			// enabled.
			if(selectTreasure.frag[j].num <= 0)
			{
				isCanCompose = false;
			}
		}
		
		//碎片数量任何一个数量为0的情况下 表示合成按钮为不可点击
		NotifyAnObserver("update_treasure_compose_state",isCanCompose);
	}

	public ListCollection GetTreasureByType(int type)
	{
		// Reset on every call, so the flag only describes the type passed in.
		isHasNowTreasure = false;		//当前页面类型是否有当前选择值
		if(this.snatchTreasureValue == null)
			return null;
		if(this.mTreasureCollection != null)
		{
			mTreasureCollection.Clear();
			mTreasureCollection = null;
		}
		List<SnatchTreasureItemValue> arr = snatchTreasureValue.fragment;
		mTreasureCollection = new ListCollection();
			for(int i = 0; i < arr.Count; i++)
			{
				if(arr[i].tpye == type)
				{
					mTreasureCollection.Add(arr[i]);
				}
					// Selection is cleared on every fragment, including those of other types, so
					// only the items chosen below stay marked.
					arr[i].isSelected = false;
			}



		// A treasure chosen earlier is matched by treaid, not by reference, because the fragment
		// list may have been replaced by a newer response.
		if(selectTreasure != null)
		{
			for(int i=0; i < mTreasureCollection.Count; i++)
			{
				SnatchTreasureItemValue item = mTreasureCollection[i] as SnatchTreasureItemValue;
				if(item.treaid == selectTreasure.treaid)
				{
					item.isSelected = true;
					mTreasureCollection.UpdateItem(item);
					isHasNowTreasure = true;
				}
			}
		}
		else
		{
			// With nothing chosen yet, the first item of this type becomes selected, and the
			// compose state is sent just as in UpdateSelected.
			SnatchTreasureItemValue item = mTreasureCollection[0] as SnatchTreasureItemValue;
			item.isSelected = true;
			mTreasureCollection.UpdateItem(item);
			selectTreasure = item;
			
			bool isCanCompose = true;
			for(int i = 0; i < selectTreasure.frag.Count; i++)
			{
				if(selectTreasure.frag[i].num <= 0)
				{
					isCanCompose = false;
				}
			}
			
			NotifyAnObserver("update_treasure_compose_state",isCanCompose);
		}

		// A chosen treasure missing from this type falls back to the first item, without sending a
		// compose state.
		if(!isHasNowTreasure)
		{
			SnatchTreasureItemValue item = mTreasureCollection[0] as SnatchTreasureItemValue;
			item.isSelected = true;
			mTreasureCollection.UpdateItem(item);
			selectTreasure = item;
		}


			return mTreasureCollection;
	}

	/// <summary>
	/// 获取是否解锁 排序状态列表
	/// </summary>
	/// <returns>The now treasure list collection.</returns>
	public ListCollection GetNowTreasureListCollection()
	{
		XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>("SnatchTreasure");
		// Sorting happens only when the player's level is strictly above open_point. Otherwise the
		// collection keeps fragment-list order.
		if(GlobalModel.GetUser().level > condition.open_point)
		{
			mTreasureCollection.Sort(SnatchTreasureComparer.Instance);
		}
		return mTreasureCollection;
	}
	public ListCollection GetEnemyList()
	{
		if(this.snatchTreasureIndianaListValue == null)
			return null;
		if(this.mEnemyCollection != null)
		{
			mEnemyCollection.Clear();
			mEnemyCollection = null;
		}
		List<SnatchTreasureUserList> arr = snatchTreasureIndianaListValue.userlist;
		mEnemyCollection = new ListCollection();
		for(int i = 0; i < arr.Count; i++)
		{
			mEnemyCollection.Add(arr[i]);
		}
		return mEnemyCollection;
	}
	
	public ListCollection GetOneKeyRewardList()
	{
		if(this.snatchTreasureOneKeyRewardList == null)
			return null;
		if(this.mOneKeyRewardCollection != null)
		{
			mOneKeyRewardCollection.Clear();
			mOneKeyRewardCollection = null;
		}
		mOneKeyRewardCollection = new ListCollection();
		for(int i = 0; i < snatchTreasureOneKeyRewardList.Count; i++)
		{
			// Every rebuild renumbers the stored reward items from 1 in list order.
			snatchTreasureOneKeyRewardList[i].index = i+1;
			mOneKeyRewardCollection.Add(snatchTreasureOneKeyRewardList[i]);
		}
		return mOneKeyRewardCollection;
	}
	//计算当前法宝可以合成的数量
	public int GetOneKeyComposeCount()
	{
		// Returns the smallest fragment num of the selected treasure. Nums 3, 1 and 4 give 1, and
		// an empty frag list gives 0.
		int  minNum = 0;

		for(int i = 0; i < selectTreasure.frag.Count; i++)
		{
			if(i == 0)
			{
				minNum = selectTreasure.frag[0].num;
			}
			else
			{
				if(minNum > selectTreasure.frag[i].num)
				{
					minNum = selectTreasure.frag[i].num;
				}
			}
		}
		return minNum;
	}

	public void DoGetFragmentList(int typeid, int treasureid)
	{
		ASObject hash = new ASObject();
		hash["typeid"] = typeid;
		hash["treasureid"] = treasureid;
		mSocketManager.PushMessage(16,1,hash);
	}

	public void DoGetIndianaList(int fragmentid)
	{
		ASObject hash = new ASObject();
		hash["fragmentid"] = fragmentid;
		// Recorded before the push, so it holds the requested id even if the reply fails.
		selectFragId = fragmentid;
		mSocketManager.PushMessage(16,2,hash);
	}
	
	public void DoSnatchTreasure(int fragmented, int steal_type, int steal_id)
	{
		BattleSnatchValue value = new BattleSnatchValue();
		value.fragmentid = fragmented;
		value.steal_type = steal_type;
		value.steal_id = steal_id;
        // A snatch goes through BattleModel.StartBattle rather than a socket request from this
        // model.
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.StartBattle(value);
	}
	
	public void DoOpenNoWar(int way)
	{
		ASObject hash = new ASObject();
		hash["way"] = way;
		mSocketManager.PushMessage(16,4,hash);
	}

	public void DoOneClickSnatch(int treasureid)
	{
		ASObject hash = new ASObject();
		hash["treasureid"] = treasureid;
		mSocketManager.PushMessage(16,5,hash);
	}


	public void DoFragmentSynthesis(int treasureid)
	{
		ASObject hash = new ASObject();
		hash["treasureid"] = treasureid;
		// A single compose always asks for 1. DoOneKeyCompse asks for the whole current minimum.
		hash["num"] = 1;
		mSocketManager.PushMessage(16,6,hash);
	}

	public void DoOneKeyCompse(int treasureid)
	{
		ASObject hash = new ASObject();
		hash["treasureid"] = treasureid;
		hash["num"] = GetOneKeyComposeCount();
		mSocketManager.PushMessage(16,6,hash);
	}

	public void Clear()
	{
		if(mTreasureCollection != null)
		{
			mTreasureCollection.Clear();
			mTreasureCollection = null;
		}
		if(mEnemyCollection != null)
		{
			mEnemyCollection.Clear();
			mEnemyCollection = null;
		}

		if(mOneKeyRewardCollection != null)
		{
			mOneKeyRewardCollection.Clear();
			mOneKeyRewardCollection = null;
		}
		
		// Only the collections and snatchTreasureValue are released. Other replies, selectTreasure
		// and selectFragId keep their values.
		if(snatchTreasureValue != null)
		{
			snatchTreasureValue = null;
		}
	}
}
