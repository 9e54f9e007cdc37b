/*
 * Shows a bulletin list. Start finds the button and list, subscribes, and requests boards; the
 * reply's ListCollection becomes the list's data provider. The start button destroys this object,
 * and OnDestroy unsubscribes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BulletinBoardController : Controller
{
	private UIButton mGameStartBtn;
	
	private UIAdaptiveListContent mList;
	
	private BulletinBoardModel mModel;
	
	protected override void Start()
	{
		// Builds the view before requesting data, so mList exists when the reply handler sets it.
		InitializeView();
		base.Start();
		
		mModel = ModelManager.GetModel<BulletinBoardModel>();
				
		mModel.AddObserver(BulletinBoardEventType.GET_BOARDS_LIST_SUCC, 
			OnGetBoardsListSucc);
		
		mModel.DoGetBoardsList();
		
		EventDelegate.Add(mGameStartBtn.onClick, OnGameStart);
	}	
	
	protected override void OnDestroy()
	{
		if (mModel != null) {
			mModel.RemoveObserver(BulletinBoardEventType.GET_BOARDS_LIST_SUCC,
				OnGetBoardsListSucc);
		}
		
		base.OnDestroy();
	}
	
	private void InitializeView()
	{
		mGameStartBtn = UnityHelper.GetButton(this.transform, "GameStartBtn");
		
		mList = UnityHelper.Get<UIAdaptiveListContent>(this.transform, "Panel/ListContent");
		
		mList.ItemRenderer = Load("BulletinBoardItemRenderer");
	}

	
	private void OnGetBoardsListSucc(object data)
	{
		// The as cast leaves the provider null when the data is not a ListCollection.
		mList.DataProvider = data as ListCollection;
	}
	
	private void OnGameStart()
	{
		Destroy(this.gameObject);
	}
}
