/*
 * Requests bulletin entries over the socket and converts the reply's listVO array into
 * BoardsNewsInfoValue items in a ListCollection. A success raises GET_BOARDS_LIST_SUCC with that
 * collection; any other result shows action.msg in an alert.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BulletinBoardModel:Model
{
	SocketManager mSocketManager;
	
	public BulletinBoardModel()
	{
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterCallback((int)SocketCallbackType.BOWER, 
			(byte)BowerOP.GETINFORMATION, GetBoardsListCallback, true);
	}
	
	public void GetBoardsListCallback(ASObject response, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		
		if (action.result == (int)ResultType.SUCCESS) {
			// Assumes listVO is an object array; a missing value fails at infos.Length.
			object[] infos = (object[])response["listVO"];
			
			ListCollection boards = new ListCollection();
			
			for (int i = 0; i < infos.Length; i++) {
				BoardsNewsInfoValue info = ObjectHelper.Get<BoardsNewsInfoValue>(infos[i]);
				
				boards.Add(info);
			}
			
			NotifyAnObserver(BulletinBoardEventType.GET_BOARDS_LIST_SUCC, boards);
		} else {
			Alert.Show(action.msg);
		}
	}
	
	public void DoGetBoardsList()
	{
		// Sends an empty ASObject, where the other models here pass null.
		ASObject request = new ASObject();
		
		mSocketManager.PushMessage((int)SocketCallbackType.BOWER,
			(byte)BowerOP.GETINFORMATION, request);
	
	}
}
