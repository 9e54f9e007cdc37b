/*
 * Sends the sushi shop status and eat requests to the server and turns the replies into observer
 * events and reward popups. DoOpenFruit and DoEatFruit push empty messages on command 24 with sub
 * ids 1 and 2. The constructor registers the matching callbacks, which notify Open_fruit or
 * Eat_fruit on success and show the server message on failure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 寿司小店模块数据
/// </summary>
public class EatFruitModel : Model
{
    /// <summary>
    /// 是否可以吃的提示
    /// </summary>
    public const String Open_fruit = "Open_fruit";

    /// <summary>
    /// 吃到体力的提示
    /// </summary>
    public const String Eat_fruit = "Eat_fruit";

    private SocketManager mSocketManager;

    /// <summary>
    /// 初始化
    /// </summary>
    public EatFruitModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 1, OpenFruitCallback);
        mSocketManager.RegisterCallback(24, 2, EatFruitCallback);
    }
    
    /// <summary>
    /// 打开果子的回调
    /// </summary>
    private void OpenFruitCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // status is passed unchanged as the event data, and the controller switches on 0, 1
            // and 2.
            int status = (int)response["status"];
            NotifyAnObserver(Open_fruit, status);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 获取吃果子的状态
    /// </summary>
    public void DoOpenFruit()
    {
        ASObject datas = new ASObject();
        mSocketManager.PushMessage(24, 1, datas);
    }

    /// <summary>
    /// 吃到果子的回调
    /// </summary>
    private void EatFruitCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            NotifyAnObserver(Eat_fruit);

            // Only amounts above zero become reward entries, so with no orders and no gold the
            // popup gets an empty list. For example, orders 3 and gold 0 give one order entry with
            // num 3.
            var datas = new List<ResourceValue>();
            if (result.orders > 0)
            {
                var resourceMenu = new ResourceValue()
                {
                    ctype = "order",
                    id = 99904,
                    num = result.orders
                };
                datas.Add(resourceMenu);
            }
            if (result.gold > 0)
            {
                var resourceGold = new ResourceValue()
                {
                    ctype = "resource",
                    id = 99902,
                    num = result.gold
                };
                datas.Add(resourceGold);
            }
            RewardPopup.Show(datas);
        }
        else
        {
            LabelAlert.Show(result.msg);
        }
    }

    /// <summary>
    /// 获取吃到果子
    /// </summary>
    public void DoEatFruit()
    {
        ASObject datas = new ASObject();
        mSocketManager.PushMessage(24, 2, datas);
    }
}
