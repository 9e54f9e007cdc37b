/*
 * Sends treasure activation requests on socket route 36/5 and handles their replies. On success it
 * notifies "GetActivationTreasureResule" observers, such as TreasureBuffController, and shows a
 * confirmation. When the check fails and status is 0, it shows the server message instead.
 */
using UnityEngine;


public class TreasureBuffModel : Model
{
		private SocketManager mSocketManager;
		
		public TreasureBuffModel() : base ()
		{
				mSocketManager = SocketManager.GetInstance();
				
				mSocketManager.RegisterCallback(36, 5,
						GetActivationTreasureCallback, true);
		}
		
		private void GetActivationTreasureCallback(ASObject response, ASObject request)
		{
				ActionResult value = ObjectHelper.Get<ActionResult>(response);
				
				if (ActionResult.Check(value))
				{
						NotifyAnObserver("GetActivationTreasureResule", null);

					LabelAlert.Show("啟用成功");
				}
				else if (value.status == 0)
				{
						LabelAlert.Show(value.msg);
				}
		}
		
		public void DoGetActivationTreasureRequest(ASObject obj)
		{
				mSocketManager.PushMessage(36, 5, obj);
		}
}
