/*
 * Socket-facing model for daily sign-in. It registers the info and award callbacks, sends both
 * requests, and reports results to observers under SinginInfoResult and SigninAwardResult. The
 * award callback depends on the view having filled Rewards, and it indexes that list by the
 * requested day minus 1. Failures show the server message in an alert.
 */
using System;
using System.Collections.Generic;
using WP;

public class SignModel : Model
{
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;

    public SignModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)Service.SERVICE_GIFT, (int)ServiceMethod.Signin_Info, OnSigninInfo, true);
        mSocketManager.RegisterCallback((int)Service.SERVICE_GIFT, (int)ServiceMethod.Signin_Award, OnSigninAward, true);
        mRewards = new List<List<ResourceValue>>();
    }

    private void OnSigninInfo(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // Here the result is read under actionResult, while the award callback decodes the whole
        // response.
        if (result.result == 1)
        {
            SignGiftVO obj = ObjectHelper.Get<SignGiftVO>(response);
            NotifyAnObserver("SinginInfoResult", obj);
        }
        else
        {
            Alert.Show(result.msg, String.Empty, 1, null, null);
        }
    }

    /// <summary>
    /// 请求签到信息
    /// </summary>
    public void DoSinginInfoRequest()
    {
        // The info request is sent with null arguments.
        mSocketManager.PushMessage((int)Service.SERVICE_GIFT, (int)ServiceMethod.Signin_Info, null);
    }

    private void OnSigninAward(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            int day = (int)request["day"];
            // day must be between 1 and Rewards.Count; day 1 maps to the first list.
            List<ResourceValue> reward = Rewards[day-1];
            RewardPopup.Show(reward);

            NotifyAnObserver("SigninAwardResult",day);
        }
        else
        {
            Alert.Show(result.msg, String.Empty, 1, null, null);
        }
    }

    /// <summary>
    /// 请求签到领取
    /// </summary>
    public void DoSigninAwardRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)Service.SERVICE_GIFT, (int)ServiceMethod.Signin_Award, obj);
    }


    /// <summary>
    /// 每日签到奖励
    /// </summary>
    public List<List<ResourceValue>> Rewards
    {
        get { return mRewards; }
        set { mRewards = value; }
    }
}
