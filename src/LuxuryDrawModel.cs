/*
 * Handles the luxury draw's three socket exchanges (open info, draw and final gift) and turns
 * successful replies into observer notifications or a popup. The constructor registers all three
 * reply handlers on the shared socket. Open replies go to observers as a LuxuryDrawVO under
 * "LuxuryDrawOpenResult", and draw replies go as the list of won resources under
 * "LuxuryDrawAwardResult". A successful gift reply shows its items and then resends the last open
 * request so observers receive fresh data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuxuryDrawModel : Model
{
    private SocketManager mSocketManager;
    private ASObject mObj;

    public LuxuryDrawModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_GET_LUXURYDRAW_INFO_RESPONSE, LuxuryDrawOpenCallback);
        mSocketManager.RegisterCallback((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_EXECUTE_LUXURYDRAW, LuxuryDrawAwardCallback);
        mSocketManager.RegisterCallback((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_GET_LUXURYDRAW_GIFTBAG, LuxuryDrawGiftCallback);
    }

    private void LuxuryDrawOpenCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            LuxuryDrawVO luxuryDrawVO = ObjectHelper.Get<LuxuryDrawVO>(response);
            this.NotifyAnObserver("LuxuryDrawOpenResult", luxuryDrawVO);
        }
    }

    public void DoLuxuryDrawOpenRequest(ASObject obj)
    {
        // Kept so LuxuryDrawGiftCallback can repeat this exact open request after a gift is
        // claimed.
        mObj = obj;
        mSocketManager.PushMessage((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_GET_LUXURYDRAW_INFO_RESPONSE, obj);
    }

    private void LuxuryDrawAwardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            // Only the "item" field is read; the controller copies this list and matches its last
            // entry against the grid.
            List<ResourceValue> data = ObjectHelper.Get<List<ResourceValue>>(response["item"]);
            this.NotifyAnObserver("LuxuryDrawAwardResult", data);
        }
    }

    public void DoLuxuryDrawAwardRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_EXECUTE_LUXURYDRAW, obj);
    }

    private void LuxuryDrawGiftCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true))
        {
            List<ResourceValue> data = ObjectHelper.Get<List<ResourceValue>>(response["item"]);
            RewardPopup.Show(data);
            this.DoLuxuryDrawOpenRequest(mObj);
        }
    }

    public void DoLuxuryDrawGiftRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_GET_LUXURYDRAW_GIFTBAG, obj);
    }

}
