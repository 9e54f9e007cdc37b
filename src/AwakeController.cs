/*
 * Drives the hero awakening screen. It gets the awake model, subscribes to five result events, and
 * attaches scripts to four child panels: the main canvas, the skill reroll canvas, the bag canvas
 * and the skill popup. Clicks from the panels arrive as (type, data) pairs in the OnAwake…
 * handlers. Each one either opens another panel or builds an ASObject request and sends it through
 * the model. Server results come back through the model observers and are pushed into the panels
 * with Data or Call. mHeroTid is refreshed whenever hero info arrives and is the hero id attached
 * to most requests.
 */
using UnityEngine;


public class AwakeController : Controller
{
    private IAwakeModel mModel;

    private UIScriptBehaviour mAwakeCanvas;
    private UIScriptBehaviour mAwakeSkillRandomCanvas;
    private UIScriptBehaviour mAwakeBagCanvas;
    private UIScriptBehaviour mAwakeSkillPopup;

    /// <summary>
    /// Hero id used in outgoing requests. It stays 0 until OnAwakeHeroInfo runs, so any request
    /// sent before the first hero info arrives carries 0.
    /// </summary>
    private int mHeroTid = 0;
    protected override void Start()
    {
        mModel = ModelManager.GetModel("AwakeModel") as IAwakeModel;

        // A nonzero HeroTid on the model means a hero was already chosen before this screen
        // opened, so that hero's awakening info is requested at once. The reply reaches
        // OnAwakeHeroInfo through the AWAKE_HERO_INFO observer.
        if (mModel.HeroTid != 0)
        {
            ASObject voidData = new ASObject();
            voidData["etid"] = mModel.HeroTid;
            mModel.DoAddAwakenHeroRequest(voidData);
        }

        mModel.AddObserver(AwakeEventType.AWAKE_HERO_INFO, OnAwakeHeroInfo);
        mModel.AddObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, OnWashAwakenSkillResult);
        mModel.AddObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, OnDressAwakenItemResult);
        mModel.AddObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnHeroAwakenResult);
        mModel.AddObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, OnReplaceAwakenSkillResult);

        //初始化
        GameObject canvas = UnityHelper.GetObject(transform, "AwakeCanvas");
        mAwakeCanvas = ScriptManager.AddScript(canvas, "AwakeCanvas");
        // Every panel is placed half of Config.RealHeight below this object's origin. The three
        // panels other than the main canvas start hidden and are activated on demand by the
        // handlers below.
        mAwakeCanvas.transform.localPosition = new Vector3(0, 0 - Config.RealHeight / 2);
        mAwakeCanvas.onTrigger = OnAwakeCanvas;

        GameObject skillCanvas = UnityHelper.GetObject(transform, "AwakeSkillRandomCanvas");
        mAwakeSkillRandomCanvas = ScriptManager.AddScript(skillCanvas, "AwakeSkillRandomCanvas");
        mAwakeSkillRandomCanvas.transform.localPosition = new Vector3(0, 0 - Config.RealHeight / 2);
        mAwakeSkillRandomCanvas.onTrigger = OnAwakeSkillRandomCanvas;
        mAwakeSkillRandomCanvas.gameObject.SetActive(false);

        GameObject BagCanvas = UnityHelper.GetObject(transform, "BagCanvas");
        mAwakeBagCanvas = ScriptManager.AddScript(BagCanvas, "AwakeEquipBagCanvas");
        mAwakeBagCanvas.transform.localPosition = new Vector3(0, 0 - Config.RealHeight / 2);
        mAwakeBagCanvas.onTrigger = OnAwakeBagCanvas;
        mAwakeBagCanvas.gameObject.SetActive(false);

        GameObject skillPopup = UnityHelper.GetObject(transform, "AwakeSkillPopup");
        mAwakeSkillPopup = ScriptManager.AddScript(skillPopup, "AwakeSkillPopup");
        mAwakeSkillPopup.transform.localPosition = new Vector3(0, 0 - Config.RealHeight / 2);
        // The popup gets no onTrigger, so it never sends events back here; it only receives data
        // from OnReplaceAwakenSkillResult and the HERO_AWAKEN_CLEAR case.
        mAwakeSkillPopup.gameObject.SetActive(false);
        base.Start();
    }

    protected override void OnDestroy()
    {
        // Observers are removed with the same handler delegates added in Start. HeroTid is reset
        // so the next Start does not request the previous hero again.
        if (mModel != null)
        {
            mModel.RemoveObserver(AwakeEventType.AWAKE_HERO_INFO, OnAwakeHeroInfo);
            mModel.RemoveObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, OnWashAwakenSkillResult);
            mModel.RemoveObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, OnDressAwakenItemResult);
            mModel.RemoveObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnHeroAwakenResult);
            mModel.RemoveObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, OnReplaceAwakenSkillResult);
            mModel.HeroTid = 0;
            mModel = null;
        }
        base.OnDestroy();
    }

    void OnReplaceAwakenSkillResult(object data)
    {
        // One replace result both opens the skill popup and refreshes the reroll canvas with the
        // same payload.
        mAwakeSkillPopup.Data = data;
        mAwakeSkillPopup.gameObject.SetActive(true);
        mAwakeSkillRandomCanvas.Data = data;
    }

    void OnHeroAwakenResult(object data)
    {
        // The awaken result is only handed to the main canvas, by method name, to play its effect.
        mAwakeCanvas.Call("PlayEffect", data);
    }

    void OnDressAwakenItemResult(object data)
    {
        mAwakeCanvas.Call("OnClearAwakeEquip", data);
    }

    /// <summary>
    /// Callback passed to AwakeEquipPopup.Show; data is the AwakeBagValue the popup was showing.
    /// Dressing sends the slot, the item's etid and the hero id as htid. Buy-and-dress sends the
    /// slot with the hero id under "etid".
    /// </summary>
    void OnAwakeEquipPopup(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_AWAKE)
        {
            //穿装备
            AwakeBagValue item = (AwakeBagValue)data;
            ASObject obj = new ASObject();
            obj["place"] = item.place;
            obj["etid"] = item.etid;
            obj["htid"] = mHeroTid;
            mModel.DoDressAwakenItemRequest(obj);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_BUY)
        {
            //购买并穿装备
            AwakeBagValue item = (AwakeBagValue)data;
            ASObject obj = new ASObject();
            obj["place"] = item.place;
            obj["etid"] = mHeroTid;
            mModel.DoBuyDressAwakenItem(obj);
        }
    }

    void OnAwakeBagCanvas(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE)
        {
            // Choosing a hero in the bag requests that hero's awakening info and hides the bag.
            // mHeroTid only changes when the info reply arrives.
            HeroValue vo = (HeroValue)data;
            ASObject obj = new ASObject();
            obj["etid"] = vo.htid;
            mModel.DoAddAwakenHeroRequest(obj);
            mAwakeBagCanvas.gameObject.SetActive(false);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL)
        {
            // Selling goes through the quantity window, and its result is delivered to
            // OnSellAwakeEquip.
            BagUseWindowController.Show(data, OnSellAwakeEquip);
        }
    }

    void OnSellAwakeEquip(object data)
    {
        // Expects the window's ASObject with an int under "num" and the AwakeBagValue under
        // "data"; the casts throw if those entries hold other types.
        ASObject dataObj = (ASObject)data;
        int num = (int)dataObj["num"];
        AwakeBagValue date = (AwakeBagValue)dataObj["data"];
        ASObject voidData = new ASObject();
        voidData["num"] = num;
        voidData["etid"] = date.etid;
        mModel.DoMeltingAwakenItemRequest(voidData);
    }

    void OnAwakeSkillRandomCanvas(string type, object data)
    {
        // Wash and replace both send the skill's slot plus the hero id under "etid". Their results
        // return through OnWashAwakenSkillResult and OnReplaceAwakenSkillResult.
        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL_WASH)
        {
            //洗技能
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject voidData = new ASObject();
            voidData["place"] = value.place;
            voidData["etid"] = mHeroTid;
            mModel.DoWashAwakenSkillRequest(voidData);
        }

        if (type == AwakeEventType.ON_CLICK_CHANGE_AWAKEN_SKILL)
        {
            //替换技能
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject voidData = new ASObject();
            voidData["place"] = value.place;
            voidData["etid"] = mHeroTid;
            mModel.DoReplaceAwakenSkillRequest(voidData);
        }
    }

    void OnWashAwakenSkillResult(object data)
    {
        //更新界面
        mAwakeSkillRandomCanvas.Call("OnSkillResult", data);
    }

    void OnAwakeCanvas(string type, object data)
    {
        // One bag canvas serves both bags: "bid" tells it which contents to show, and the clicked
        // payload is nested under "data".
        if (type == AwakeEventType.ON_CLICK_AWAKE_BAG)
        {
            //打开背包
            ASObject bagData = new ASObject();
            bagData["data"] = data;
            bagData["bid"] = 15;
            mAwakeBagCanvas.Data = bagData;
            mAwakeBagCanvas.gameObject.SetActive(true);

        }

        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO)
        {
            //打开武将背包
            ASObject bagData = new ASObject();
            bagData["data"] = data;
            bagData["bid"] = 7;
            mAwakeBagCanvas.Data = bagData;
            mAwakeBagCanvas.gameObject.SetActive(true);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP)
        {
            // Clicking an equipment slot opens the shared item popup, with OnAwakeEquipPopup as
            // its callback.
            AwakeEquipPopup.Show(data, OnAwakeEquipPopup);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE)
        {
            // Awakens the current hero; the reply comes back as HERO_AWAKEN_RESULT and reaches
            // OnHeroAwakenResult.
            ASObject obj = new ASObject();
            obj["etid"] = mHeroTid;
            mModel.DoHeroAwakenRequest(obj);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL)
        {
            //洗技能
            mAwakeSkillRandomCanvas.Data = data;
            mAwakeSkillRandomCanvas.gameObject.SetActive(true);
        }

        if (type == AwakeEventType.AWAKE_HERO_INFO)
        {
            // The canvas can forward hero info itself, which then takes the same path as the model
            // event.
            OnAwakeHeroInfo(data);
        }

        if (type == AwakeEventType.HERO_AWAKEN_CLEAR)
        {
            mAwakeSkillPopup.gameObject.SetActive(true);
            mAwakeSkillPopup.Data = data;
        }

        if (type == AwakeEventType.ON_CLICK_STORE)
        {
            // The store prefab is loaded and added as a child of this controller's object.
            GameObject templechange = LoadAtModule("GroupWarStore", "GroupWar");
            NGUITools.AddChild(gameObject, templechange);
        }
    }

    void OnAwakeHeroInfo(object data)
    {
        // Requires vo.heroinfo to be set. It feeds the main canvas, remembers the hero id for
        // later requests, and pushes the hero record into GlobalModel.
        AwakeVO vo = (AwakeVO)data;
        mAwakeCanvas.Data = vo;
        mHeroTid = vo.heroinfo.htid;

        GlobalModel gm = ModelManager.GetModel<GlobalModel>();
        gm.UpdateHero(vo.heroinfo);
    }
}
