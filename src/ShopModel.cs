/*
 * Client-side model for the shop screens. Its constructor registers socket callbacks for the hero
 * shop, the item shop, the VIP limited shop, three CHARGE payment methods and the USER_CHARGE_SHOW
 * push, and each public Do method sends the matching request through the shared SocketManager.
 * Each callback checks the action result, turns the response into value objects and passes them to
 * observers under a string key, or shows the server message when the status is 0. Some calls
 * depend on state saved earlier: BuyItemCallback reads the arguments DoBuyItem stored in mGoods,
 * and GetCurrent looks for the shop id saved by HeroTearCallback in the list saved by
 * TearPackageHeroCallback. Several callbacks send a follow-up request, such as a list refresh
 * after a successful purchase.
 */
using System;
using System.Collections.Generic;

using WP;

public class ShopModel : Model
{
   
    /// <summary>
    /// Shared socket instance, used both to register every callback and to send every request.
    /// </summary>
    private SocketManager mSocketManager;
    /// <summary>
    /// Set through ShowType; any non-empty value also raises Shop_win_change.
    /// </summary>
    private string mShowType;
    /// <summary>
    /// Shop id from the last successful hero purchase request; GetCurrent searches mData for it.
    /// </summary>
    private int mShopID;
    /// <summary>
    /// Typed hero shop entries from the last successful list response; stays null until one
    /// arrives.
    /// </summary>
    private List<ShopValue> mData;
    public bool NewVipGift = false;

    /// <summary>
    /// Arguments of the most recent DoBuyItem call, read back by BuyItemCallback for its message
    /// and its observer payload; each later DoBuyItem call replaces them.
    /// </summary>
    private ASObject mGoods;

    public ShopModel() 
    {
        mSocketManager = SocketManager.GetInstance();
        // Eleven registrations follow, each pairing a service and method id with one private
        // callback below.
        mSocketManager.RegisterCallback((int)Service.HERO_SHOP, (int)ServiceMethod.HERO_SHOP_LIST, new SocketCallback(TearPackageHeroCallback), true);
        mSocketManager.RegisterCallback((int)Service.HERO_SHOP, (int)ServiceMethod.HERO_SHOP_BUY, new SocketCallback(HeroTearCallback), true);
        mSocketManager.RegisterCallback((int)Service.HERO_SHOP, (int)ServiceMethod.ITEM_SHOP_LIST, new SocketCallback(GetItemListCallback), true);
        mSocketManager.RegisterCallback((int)Service.HERO_SHOP, (int)ServiceMethod.ITEM_SHOP_BUY, new SocketCallback(BuyItemCallback), true);
        mSocketManager.RegisterCallback((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_INFO, new SocketCallback(GetVipInfoCallback), true);
        mSocketManager.RegisterCallback((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_LIST, new SocketCallback(GetVipLimitShopCallback), true);
        mSocketManager.RegisterCallback((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_BUY, new SocketCallback(ButVipLimitShopCallback), true);
        mSocketManager.RegisterCallback((int)Service.CHARGE, (int)ServiceMethod.TENCENT_WAP, new SocketCallback(QQPhoneRechargeCallback), true);
        mSocketManager.RegisterCallback((int)Service.CHARGE, (int)ServiceMethod.WECHAT, new SocketCallback(WeiXinRechargeCallback), true);
        mSocketManager.RegisterCallback((int)Service.CHARGE, (int)ServiceMethod.TENCENT_MOBILE, new SocketCallback(APPRechargeCallback), true);
        mSocketManager.RegisterCallback((int)Service.USER, (int)ServiceMethod.USER_CHARGE_SHOW,new SocketCallback(RechargePromptCallback), true);

    }


    //收攏武將
    private void TearPackageHeroCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // The shop list is read twice: once into mData as typed entries for GetCurrent, and
            // again item by item into a ListCollection for observers.
            mData = ObjectHelper.Get<List<ShopValue>>(response["shopList"]);
            object[] shopList = (object[])response["shopList"];
            ListCollection list = new ListCollection();
            for (int i = 0; i < shopList.Length; i++)
            {
                ShopValue shopValue = (ShopValue)ObjectHelper.Get<ShopValue>(shopList[i]);
                list.Add(shopValue);
            }
            NotifyAnObserver("Tear_package_hero", list);
        }
    }

    /// <summary>
    /// 收攏武將請求
    /// </summary>
    public void DoTearPackageHero()
    {
        ASObject args = new ASObject();
        // Sends an empty argument object; the reply is handled by TearPackageHeroCallback.
        mSocketManager.PushMessage((int)Service.HERO_SHOP, (int)ServiceMethod.HERO_SHOP_LIST, args); ;
    }
    private void HeroTearCallback(ASObject response, ASObject request)
    {
        // The result is decoded before the check so the failure branch can read status and msg.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"]))
        {
            // The request's shopid is kept so GetCurrent can find the bought entry once the list
            // has been reloaded below.
            mShopID = (int)request["shopid"];
            List<int> list = ObjectHelper.Get<List<int>>(response["heroinfo"]);
            NotifyAnObserver("Show_hero", list);
            // When the user has is_newer 1 and Config.NewHeroShop is on, a purchase from shop 3102
            // also shows a reward popup built from that shop's gift field.
            if (GlobalModel.GetUser().is_newer == 1 && Config.NewHeroShop)
            {
                if (mShopID == 3102)
                {
                    List<ResourceValue> rewardList = new List<ResourceValue>();
                    XmlHerosShop shop = XmlModel.Get<XmlHerosShop>(mShopID);
                    // gift is split on commas: the first part gives bid, the second gives id, and
                    // num is the number of heroes returned. For example, a gift of "5,1001" with
                    // three heroes gives bid 5, id 1001 and num 3.
                    string[] tmpitems = shop.gift.Split(new char[] { ',' });
                    ResourceValue tmpitem = new ResourceValue();
                    tmpitem.bid = int.Parse(tmpitems[0]);
                    tmpitem.id = int.Parse(tmpitems[1]);
                    tmpitem.num = list.Count;
                    rewardList.Add(tmpitem);
                    RewardPopup.Show(rewardList);
                }
            }
            // Reloads the hero shop list after every successful purchase so observers receive
            // fresh entries.
            DoTearPackageHero();
        }
        else
        {
            // A failure whose status is not 0 shows nothing.
            if ((int)result.status == 0)
            {           
                LabelAlert.Show(result.msg);
            }
        }     
    }
    /// <summary>
    /// 收攏武將請求
    /// </summary>
    public void DoHeroTear(ASObject args)
    {
        // args needs an int shopid entry, because HeroTearCallback casts request["shopid"] to int.
        mSocketManager.PushMessage((int)Service.HERO_SHOP, (int)ServiceMethod.HERO_SHOP_BUY, args);
    }

 
    //道具市場
    private void GetItemListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // Each raw entry is converted to a ShopGoodsValue in server order.
            object[] shopList = (object[])response["shopList"];
            ListCollection list = new ListCollection();
            for (int i = 0; i < shopList.Length; i++)
            {
                ShopGoodsValue goodsValue = (ShopGoodsValue)ObjectHelper.Get<ShopGoodsValue>(shopList[i]);
                list.Add(goodsValue);
            }
            NotifyAnObserver("Get_item_list_succ", list);
        }
    }
    /// <summary>
    /// 取得道具市場列表
    /// </summary>
    public void DoGetItemList()
    {
        ASObject args = new ASObject();
        // Sends an empty argument object; the reply is handled by GetItemListCallback.
        mSocketManager.PushMessage((int)Service.HERO_SHOP, (int)ServiceMethod.ITEM_SHOP_LIST, args);
    }

    private void BuyItemCallback(ASObject response, ASObject request)
    {
        // A request that carries a type key is ignored entirely, so no message or notification
        // follows for it.
        if (request.ContainsKey("type"))
        {
            return;
        }
        // Unlike the list callbacks, this reply is decoded and checked as a whole rather than
        // under actionResult.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            // The success text reads num and shopid from mGoods, so the args passed to DoBuyItem
            // need both keys, with shopid an int that names an XmlItemShop entry.
            LabelAlert.Show("購買成功,獲得" + mGoods["num"] + "個" + XmlModel.Get<XmlItemShop>((int)mGoods["shopid"]).name);
            NotifyAnObserver("BuyItemCallbackResult", mGoods);
        }
        else
        {
            if ((int)result.status == 0)
            {              
                LabelAlert.Show(result.msg);
            }
        }

      
    }

    public void DoBuyItem(ASObject args)
    {
        mGoods = args;
        // The args are stored in mGoods first, so the callback can use them when the reply
        // arrives.
        mSocketManager.PushMessage((int)Service.HERO_SHOP, (int)ServiceMethod.ITEM_SHOP_BUY, args);
    }

    private void GetVipInfoCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // vipInfo is decoded and sent to observers under Open_recharge_show.
            VipInfoValue vipInfo = ObjectHelper.Get<VipInfoValue>(response["vipInfo"]);
            NotifyAnObserver("Open_recharge_show", vipInfo);
        }
    }

    public void DoGetVipInfo()
    {
        ASObject args = new ASObject();
        mSocketManager.PushMessage((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_INFO, args);
    }

    private void GetVipLimitShopCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // buyed holds the offsets from 3301 of the packs already bought.
            object[] vipObj= (object[])response["buyed"];
            ListCollection lstcollection = new ListCollection();
            int curVipLvel = 0;
            int startPack = 3301; 
            // The last pack offset is curVip plus 3, capped at 10, and the loop runs j from 0 to
            // that value inclusive. So curVip 2 lists packs 3301 to 3306 (six entries), and any
            // curVip of 7 or more lists 3301 to 3311.
            if(((int)response["curVip"]+3)<= 10)
            {
                curVipLvel= (int)response["curVip"] + 3;
            }
            else
            {
                curVipLvel = 10;
            }
            for (int j = 0; j <= curVipLvel; j++)
            {
                ShopPacksValue packsValue = new ShopPacksValue();
                packsValue.item= XmlModel.Get<XmlItemShop>(startPack + j);
                packsValue.isBuy = 0;
                // A pack is marked bought when its offset j appears in buyed, so the comparison is
                // against offsets, not item ids.
                for (int i = 0; i < vipObj.Length; i++)
                {
                    if (j == (int)vipObj[i])
                    {
                        packsValue.isBuy = 1;
                        break;
                       
                    }
                }
                lstcollection.Add(packsValue);
            }

            NotifyAnObserver("Get_vip_limit_shop", lstcollection);
           
        }
    }

    public void DoGetVipLimitShop()
    {
        ASObject args = new ASObject();
        mSocketManager.PushMessage((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_LIST, args);
    }

    private void ButVipLimitShopCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            // On success the server message is shown, the limited shop is reloaded so the isBuy
            // flags update, and the Shop navigation flag is removed.
            Alert.Show(result.msg, String.Empty, 1, null, null);
            DoGetVipLimitShop();
            NavigationHelper.RemoveFlag("Shop");
        }
        else
        {
            if ((int)result.status == 0)
            {             
                LabelAlert.Show(result.msg);
            }
        }
    }

    public void DoButVipLimitShop(ASObject args)
    {
        mSocketManager.PushMessage((int)Service.VIP_SHOP, (int)ServiceMethod.VIP_SHOP_BUY, args);
    }

    //腾讯二代支付
    private void QQPhoneRechargeCallback(ASObject response, ASObject request)
    {     
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            // Success only shows a confirmation alert; on status 0 the message is logged instead
            // of shown.
            Alert.Show("儲值成功", String.Empty, 1, null, null);
        }
        else
        {
            if (result.status == 0)
            {
                Logger.Log(result.msg);
            }
        }
    }

    public void DoQQPhoneRecharge(ASObject args)
    {
        mSocketManager.PushMessage((int)Service.CHARGE, (int)ServiceMethod.TENCENT_WAP, args);
    }

    //微信公众号支付
    private void WeiXinRechargeCallback(ASObject response, ASObject request)
    {     
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // Handled the same way as QQPhoneRechargeCallback.
        if (ActionResult.Check(response))
        {
            Alert.Show("儲值成功", String.Empty, 1, null, null);
        }
        else
        {
            if (result.status == 0)
            {
                Logger.Log(result.msg);
            }
        }
    }

    public void DoWeiXinRecharge(ASObject args)
    {
        mSocketManager.PushMessage((int)Service.CHARGE, (int)ServiceMethod.WECHAT, args);
    }

    //APP内支付
    private void APPRechargeCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // Handled the same way as QQPhoneRechargeCallback.
        if (ActionResult.Check(response))
        {
            Alert.Show("儲值成功", String.Empty, 1, null, null);
        }
        else
        {
            if (result.status == 0)
            {
                Logger.Log(result.msg);
            }
        }
    }

    public void DoAPPRecharge(ASObject args)
    {
        mSocketManager.PushMessage((int)Service.CHARGE, (int)ServiceMethod.TENCENT_MOBILE, args);
    }

    /// <summary>
    /// 充值显示
    /// </summary>
    private void RechargePromptCallback(ASObject response, ASObject request)
    {
        // The whole response is decoded with no action-result check; an empty msg means nothing
        // happens.
        RechargePromptValue value = ObjectHelper.Get<RechargePromptValue>(response);
        if (value.msg != string.Empty)
        {
            Alert.Show(value.msg, String.Empty, 1, null, null);
            // VIP info is requested again, so Open_recharge_show observers receive updated data.
            DoGetVipInfo();
            // A non-zero ret is appended to the user's pay_money list before Refresh_recharge is
            // raised.
            if (value.ret !=0)
            {
                GlobalModel.GetUser().pay_money.Add(value.ret);
                NotifyAnObserver("Refresh_recharge",null);
            }
            if (Config.Target == PlatformTarget.AiPai)
            {
                // Only on the AiPai target, ChargeMission is scheduled through
                // UpdateManager.DelayCall with the argument 1.
                UpdateManager.GetInstance().DelayCall(ChargeMission, 1);
            }
        }
    }


    void ChargeMission()
    {
        PlatformManager.GetInstance().ExtraFunction("ChargeMission");
    }

    public ShopValue GetCurrent() 
    {
        // Returns null until a list has arrived, or when no entry has the shop id of the last
        // purchase; otherwise the scan returns the first match.
        if (mData == null)
        {
            return null;
        }
        for (int i = 0; i < mData.Count; i++)
        {
            if(mData[i].shopid==mShopID)
            {
               return mData[i];
            }
        }
        return null;

    }


    public object ShowType
    {
        get
        {
            return this.mShowType;
        }
        set
        {
            // A non-string value is stored through ToString, so a null value throws here.
            this.mShowType = (value is string ? (string)value : value.ToString());
            // An empty string is stored without notifying observers.
            if (mShowType != String.Empty) NotifyAnObserver("Shop_win_change", null);
        }
    }
}
