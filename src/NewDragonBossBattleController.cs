/*
 * Drives the family dragon boss screen. On start it asks the model for dragon data, then turns
 * each model notification into data for its canvases and popups. Canvas triggers come back through
 * OnInfoTrigger, OnBattleTrigger and OnSelectDragon and become model requests. An action therefore
 * runs canvas → controller → model → socket → notification → controller → canvas. Each data result
 * feeds one canvas and hides the other with Call("SetVistable", false). mBossData holds the boss
 * last picked in the selection strip and decides which entry later boss info results mark as
 * selected.
 */
using UnityEngine;

public class NewDragonBossBattleController : Controller
{
    private INewDragonBossBattleModel mModel;

    private UIScriptBehaviour mBossInfo;
    private UIScriptBehaviour mBossBattle;
    private UIScriptBehaviour mBossBattleSelect;
    private UIScriptBehaviour mBossReward;
    private DragonBossBattleTopTenController mDangerPopup;
    private DragonBossBattleHelp mDragonBossBattleHelp;
    private NewDragonBossData mBossData;


    protected override void Start()
    {
        // The model is looked up by name and cast, and it must be set first because the request,
        // the observers and every handler below use mModel.
        mModel = ModelManager.GetModel("NewDragonBossBattleModel") as INewDragonBossBattleModel;
        mModel.DoGetDragonDataRequest();

        // Five result notifications are handled; OnDestroy removes the same five with matching
        // handlers.
        mModel.AddObserver(NewDragonBossBattlEventType.GET_DRAGONDATA_RESULT, new NotificationObserver(OnGetDragondataResult));
        mModel.AddObserver(NewDragonBossBattlEventType.GET_FAMILY_BOSSINFO_RESULT, new NotificationObserver(OnGetFamilyBossinfoResult));
        mModel.AddObserver(NewDragonBossBattlEventType.BEGIN_FAMILY_DRAGONFIGHT_RESULT, new NotificationObserver(OnBeginFamilyDragonfightResult));
        mModel.AddObserver(NewDragonBossBattlEventType.GET_DRAGON_TOPTEN_RESULE, new NotificationObserver(OnGetDragonToptenResule));
        mModel.AddObserver(NewDragonBossBattlEventType.BUY_DRAGONPROC_RESULT, new NotificationObserver(OnBuyDragonprocResult));
        
        SubUserInfoController.Show(transform, 32, -68);

        mBossInfo = ScriptManager.AddScript(gameObject, "NewDragonBossInfoCanvas");
        // Each canvas reports user actions through onTrigger, so the handler wired here decides
        // which trigger types that canvas can turn into requests.
        mBossInfo.onTrigger = OnInfoTrigger;

        mBossBattle = ScriptManager.AddScript(gameObject, "NewDragonBossBattleCanvas");
        mBossBattle.onTrigger = OnBattleTrigger;

        GameObject mBattle = UnityHelper.GetObject(transform, "Battle/BossCanvas");
        mBossBattleSelect = ScriptManager.AddScript(mBattle, "NewDragonBossBattleSelectCanvas");
        // Places the selection strip relative to screen height: with RealHeight 960 it sits at y =
        // 220 - 960 = -740.
        mBossBattleSelect.transform.localPosition = new Vector3(0, -Config.RealHeight + 220);
        mBossBattleSelect.onTrigger = OnSelectDragon;


        GameObject mReward = UnityHelper.GetObject(transform, "DragonBossBattleReward");
        mBossReward = ScriptManager.AddScript(mReward, "DragonBossBattleReward");
        mBossReward.transform.localPosition = Vector3.zero;
        // The reward, danger and help popups start hidden and are only activated later by battle
        // canvas triggers or the top-ten result.
        mBossReward.gameObject.SetActive(false);

        mDangerPopup = UnityHelper.Get<DragonBossBattleTopTenController>(transform, "DangerPopup");
        mDangerPopup.gameObject.SetActive(false);

        mDragonBossBattleHelp = UnityHelper.Get<DragonBossBattleHelp>(transform, "DragonBossHelp");
        mDragonBossBattleHelp.gameObject.SetActive(false);
        

        base.Start();
    }

    protected override void OnDestroy()
    {
        // The null check lets this run once, because mModel is cleared after the observers are
        // removed.
        if (mModel != null)
        {
            mModel.RemoveObserver(NewDragonBossBattlEventType.GET_DRAGONDATA_RESULT, new NotificationObserver(OnGetDragondataResult));
            mModel.RemoveObserver(NewDragonBossBattlEventType.GET_FAMILY_BOSSINFO_RESULT, new NotificationObserver(OnGetFamilyBossinfoResult));
            mModel.RemoveObserver(NewDragonBossBattlEventType.BEGIN_FAMILY_DRAGONFIGHT_RESULT, new NotificationObserver(OnBeginFamilyDragonfightResult));
            mModel.RemoveObserver(NewDragonBossBattlEventType.GET_DRAGON_TOPTEN_RESULE, new NotificationObserver(OnGetDragonToptenResule));
            mModel.RemoveObserver(NewDragonBossBattlEventType.BUY_DRAGONPROC_RESULT, new NotificationObserver(OnBuyDragonprocResult));
            mModel = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// From the info canvas only CLICK_ADD is handled, and its data is the DragonBossBattleVO that
    /// canvas builds for the price lookup.
    /// </summary>
    private void OnInfoTrigger(string type, object data)
    {
        if (type == NewDragonBossBattlEventType.CLICK_ADD)
        {
            OnClickAddBuy(data);
        }
    }

    private void OnSelectDragon(string type, object data)
    {
        if (type == NewDragonBossBattlEventType.CLICK_SELECT_ITEM)
        {
            NewDragonBossData vo = (NewDragonBossData)data;
            // The pick is stored before the request so that OnGetFamilyBossinfoResult can mark
            // this boss as selected when the reply arrives.
            mBossData = vo;
            ASObject obj = new ASObject();
            obj["dragon_id"] = vo.draid;
            mModel.DoGetFamilyBossInfoRequest(obj);
        }
    }

    /// <summary>
    /// Each trigger type is checked on its own, and the data type depends on it: an ASObject for
    /// attack, a DragonBossBattleVO for danger and add, and anything for reward, which is passed on
    /// unchanged.
    /// </summary>
    private void OnBattleTrigger(string type, object data)
    {
        if (type == NewDragonBossBattlEventType.CLICK_ATTACK)
        {
            ASObject obj = (ASObject)data;
            mModel.DoBeginFamilyDragonFightRequest(obj);
        }
        if (type == NewDragonBossBattlEventType.CLICK_REWARD)
        {
            mBossReward.Data = data;
            mBossReward.gameObject.SetActive(true);
        }

        if (type == NewDragonBossBattlEventType.CLICK_DANGER)
        {
            DragonBossBattleVO vo = (DragonBossBattleVO)data;
            ASObject obj = new ASObject();
            obj["dragon_id"] = vo.boss_id;
            mModel.DoGetDragonTopTenRequest(obj);
        }
        if (type == NewDragonBossBattlEventType.CLICK_ADD)
        {
            OnClickAddBuy(data);
        }

        if (type == NewDragonBossBattlEventType.CLICK_HELP)
        {
            mDragonBossBattleHelp.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Works out the cost of one extra attack from the boss price config and the purchases made so
    /// far, then asks for confirmation. A confirmed alert leads to OnBuy.
    /// </summary>
    private void OnClickAddBuy(object data)
    {
        DragonBossBattleVO value = (DragonBossBattleVO)data;
        // The boss config is keyed by boss_id minus 15251, the same offset the item renderers use
        // with draid.
        XmlBoss boss = XmlModel.Get<XmlBoss>(value.boss_id - 15251);
        string[] str = boss.price.Split(',');

        // Price fields are base, step and cap, so the cost grows with bnum and is capped. For
        // example, with "10,5,30" and bnum 2 the cost is 10 + 5 * 2 = 20, and with bnum 5 it is
        // 35, capped to 30.
        int sub = int.Parse(str[0])+int.Parse(str[1])*value.bnum;
        int price = sub > int.Parse(str[2]) ? int.Parse(str[2]) : sub;

        Alert.Show("是否花費[FFF600]" + price + "金判[-]購買一次攻打機會?", "[FFF600]提示", 3u, null, OnBuy);
    }

    private void OnBuy(uint detail)
    {
        // Only a detail of 1 sends the purchase; any other alert result does nothing.
        if (detail == 1u)
        {
            mModel.DoBuyDragonProcRequest();
        }
    }

    /// <summary>
    /// The model only sends this when the dragon data listed no alive boss; otherwise it goes
    /// straight to a boss info request.
    /// </summary>
    private void OnGetDragondataResult(object data)
    {
        mBossInfo.Data = data;
        mBossBattle.Call("SetVistable", false);
    }

    private void OnGetFamilyBossinfoResult(object data)
    {
        DragonBossBattleVO vo = (DragonBossBattleVO)data;
        // Without a user pick, the select flags are left as the model set them, with the first
        // alive boss marked. With a pick, exactly the entry whose draid matches it is marked and
        // all others are cleared. listBoss is the model's own list object, so these flags stay set
        // there too.
        if (mBossData != null)
        {
            for (int i = 0; i < vo.listBoss.Count; i++)
            {
                vo.listBoss[i].select = 0;
                if (vo.listBoss[i].draid == mBossData.draid)
                {
                    vo.listBoss[i].select = 1;
                }
            }
        }

        // The battle canvas and the selection strip receive the same VO instance.
        mBossBattle.Data = vo;
        mBossBattleSelect.Data = vo;

        mBossInfo.Call("SetVistable", false);
    }

    private void OnBeginFamilyDragonfightResult(object data)
    {
        // After a successful fight the model sends back the stored dragon_id, and requesting boss
        // info again refreshes the screen for that boss.
        ASObject obj = (ASObject)data;
        mModel.DoGetFamilyBossInfoRequest(obj);
    }

    private void OnGetDragonToptenResule(object data)
    {
        mDangerPopup.Data = data;
        mDangerPopup.InvalidNow();
        mDangerPopup.gameObject.SetActive(true);
    }

    private void OnBuyDragonprocResult(object data)
    {
        // After a purchase made while a boss was being viewed, boss info for that boss is reloaded
        // so counts and price reflect the purchase.
        ASObject obj = (ASObject)data;
        mModel.DoGetFamilyBossInfoRequest(obj);
    }

}
