/*
 * Drives the attribute game screen by pairing the model's server results with four child panels: a
 * route canvas, a battle info panel, a nature picker and a reward box panel. A background view
 * adds shop, explain and reset buttons. Start wires each panel's onTrigger to a handler here and
 * subscribes to four model results. Clicks become model requests, and results either feed panels
 * or trigger follow-up requests. The route picked last is kept in mRouteId and reused by the
 * fight, add-attribute and nature-refresh requests that follow.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameController : Controller {
    private IAttributeGameModel mModel;
    private UIScriptBehaviour mAttributeGameCanvas;
    private UIScriptBehaviour mAttributeGameUserInfo;
    private UIScriptBehaviour mAttributeGameNatureCanvas;
    private UIScriptBehaviour mAttributeGameBoxCanvas;
    private UIScriptBehaviour mAttributeGameView;
    /// <summary>
    /// Route id of the last clicked route with flag &gt; 0; the fight, add-attribute and
    /// nature-list requests all send this value, so it must be set before those panels open.
    /// </summary>
    private int mRouteId;
    private int mNatureId;
    private int mScore;
    /// <summary>
    /// Set to 1 when the nature panel closes and never cleared in this class;
    /// OnOpenAttributeViewResule copies it onto every view result given to the route canvas.
    /// </summary>
    private int mNatureFlag;

    protected override void Start() {
        mModel = ModelManager.GetModel("AttributeGameModel") as IAttributeGameModel;
        // The initial view state comes back through OnOpenAttributeViewResule, which fills the
        // route canvas, background view and box panel.
        mModel.DoOpenAttributeViewRequest();
        mModel.AddObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE, OnOpenAttributeViewResule);
        mModel.AddObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, OnOpenBattleViewResult);
        mModel.AddObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, OnOpenAttributeNatureResult);
        mModel.AddObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, OnAddAttributeResult);
        SubUserInfoController.Show(gameObject.transform, 32, -68);
        UISprite mBackground = UnityHelper.GetSprite(transform, "Background");
        mBackground.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        GameObject obj = UnityHelper.GetObject(transform, "ViewCanvas");
        mAttributeGameCanvas = ScriptManager.AddScript(obj, "AttributeGameCanvas");
        mAttributeGameCanvas.onTrigger = OnAttributeGameCanvas;
      
        GameObject obj1 = UnityHelper.GetObject(transform, "AttributeGameUserinfo");
        mAttributeGameUserInfo = ScriptManager.AddScript(obj1, "AttributeGameUserInfo");
        mAttributeGameUserInfo.transform.localPosition = Vector3.zero;
        mAttributeGameUserInfo.onTrigger = OnAttributeGameUserInfo;
        // The battle info, nature and box panels start hidden; each is shown only by its own
        // trigger (battle view result, nature result, shop click).
        mAttributeGameUserInfo.gameObject.SetActive(false);

        GameObject obj2 = UnityHelper.GetObject(transform, "AttributeGameNatureCanvas");
        mAttributeGameNatureCanvas = ScriptManager.AddScript(obj2, "AttributeGameNatureCanvas");
        mAttributeGameNatureCanvas.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mAttributeGameNatureCanvas.onTrigger = OnAttributeGameNatureCanvas;
        mAttributeGameNatureCanvas.gameObject.SetActive(false);

        GameObject obj3 = UnityHelper.GetObject(transform, "AttributeGameBoxCanvas");
        mAttributeGameBoxCanvas = ScriptManager.AddScript(obj3, "AttrbuteGameBoxCanvas");
        mAttributeGameBoxCanvas.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mAttributeGameBoxCanvas.onTrigger = OnAttributeGameBoxCanvas;
        mAttributeGameBoxCanvas.gameObject.SetActive(false);

        GameObject obj4 = UnityHelper.GetObject(mBackground, "Pnl");
        mAttributeGameView = ScriptManager.AddScript(obj4, "AttributeGameView");
        mAttributeGameView.onTrigger = OnAttributeView;
        base.Start();
    }

    protected override void OnDestroy() {
        if (mModel != null) {
            mModel.RemoveObserver(AttributeGameEventType.OPEN_ATTRIBUTE_VIEW_RESULE, OnOpenAttributeViewResule);
            mModel.RemoveObserver(AttributeGameEventType.OPEN_BATTLE_VIEW_RESULT, OnOpenBattleViewResult);
            mModel.RemoveObserver(AttributeGameEventType.OPEN_ATTRIBUTE_NATURE_RESULT, OnOpenAttributeNatureResult);
            mModel.RemoveObserver(AttributeGameEventType.ADD_ATTRIBUTE_RESULT, OnAddAttributeResult);
            mModel = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The shop button opens the box panel and explain shows fixed text. Reset picks one of four
    /// prompts from the remaining free and paid reset counts and the user's VIP row.
    /// </summary>
    private void OnAttributeView(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_SHOP) {
            mAttributeGameBoxCanvas.gameObject.SetActive(true);
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_EXPLAIN) {
            ExplainPopup.Show("1.本玩法是映象玩法，你的對手都是和你實力差不多的玩家。\n2.每個關卡可獲得的鑑識點是不同的，鑑識點越高的關卡難度相對應的也越難。\n3.點選兌換按鈕可以使用鑑識點兌換寶箱，需要鑑識點點數越高的寶箱，其寶箱的獎勵也越豐富。\n4.本玩法的戰鬥是有特殊事件的，所以玩家在祭壇選擇屬性附加的時候要做好考慮。\n5.每日都有一次免費重置的機會，點選重置後所有祭壇附加的buff以及關卡記入都會清空。");
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_RESET) {
            AttributeGameViewVO mVo = (AttributeGameViewVO)data;
            int mVipLv = GlobalModel.GetUser().vip_lv;
            XmlVip mXmlVip = XmlModel.Get<XmlVip>(mVipLv);
            if (mXmlVip != null) {
                // xunbao_cost is a '|' list of comma-separated entries whose second field is shown
                // as the gold cost. The entry used is at xunbao_limit - num_cost: with limit 3 and
                // 2 paid resets left it is index 1, and with all 3 left it is index 0.
                string[] mCost = mXmlVip.xunbao_cost.Split('|');
                if (mVo.info.num_cost > 0) {
                    string[] mArr = mCost[mXmlVip.xunbao_limit - mVo.info.num_cost].Split(',');
                    if (mVo.info.num_free == 0 && mVo.info.num_cost > 0) {
                        Alert.Show("是否花費" + mArr[1] + "金判重置", string.Empty, 3u, null, OnClickReset);
                    }
                }
            }
            // Counts VIP rows that allow no paid resets and shows that count as the VIP level
            // needed, so three such rows make the message name VIP 3.
            List<XmlVip> mXmlList = XmlModel.GetAll<XmlVip>();
            int mResetVipLv = 0;
            for (int i = 0;i < mXmlList.Count;i++) {
                if (mXmlList[i].xunbao_limit == 0) {
                    mResetVipLv++;
                }
            }
            // This prompt shows whenever num_free > 0; the paid prompt above is skipped then by
            // its num_free == 0 check.
            if (mVo.info.num_free > 0) {
                Alert.Show("重置將立即結束本次挑戰，你決定要重置嗎？", string.Empty, 3u, null, OnClickReset);
            }
            // With no resets left, the message depends on this VIP row: limit 0 points to a higher
            // VIP level, limit > 0 says today's resets are spent.
            if (mVo.info.num_free == 0 && mVo.info.num_cost == 0 && mXmlVip.xunbao_limit == 0) {
                LabelAlert.Show("達到VIP" + mResetVipLv + "或以上時，每日可獲得額外的重置機會");
            }
            if (mVo.info.num_free == 0 && mVo.info.num_cost == 0 && mXmlVip.xunbao_limit > 0) {
                LabelAlert.Show("重置次數已用完");
            }
        }
    }

    /// <summary>
    /// Alert callback; only detail 1 sends the reset, and the model refreshes the view once the
    /// server accepts it.
    /// </summary>
    private void OnClickReset(uint detail) {
        if (detail == 1u) {
            mModel.DoResetAttributeRequest();
        }
    }

    /// <summary>
    /// The clicked reward row's exchang_num is sent as "score" to claim that box; the model shows
    /// the reward and refreshes the view.
    /// </summary>
    private void OnAttributeGameBoxCanvas(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX) {
            ASObject obj = new ASObject();
            XmlAttributeGameReward mXml = (XmlAttributeGameReward)data;
            obj["score"] = mXml.exchang_num;
            mModel.DoGetScoreAwardRequest(obj);
        }
    }

    /// <summary>
    /// Runs both when a nature route opens and after each successful add, since
    /// OnAddAttributeResult re-requests the list.
    /// </summary>
    private void OnOpenAttributeNatureResult(object data) {
        mAttributeGameNatureCanvas.gameObject.SetActive(true);
        mAttributeGameNatureCanvas.Data = data;
    }

    /// <summary>
    /// A click records the nature id but sends the add request only when finish is 0, so chosen
    /// natures do nothing. Closing sets mNatureFlag and requests a fresh view.
    /// </summary>
    private void OnAttributeGameNatureCanvas(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE) {
            AttributeNatureInfoVO mVo = (AttributeNatureInfoVO)data;
            mNatureId = mVo.id;
            if (mVo.finish == 0) {
                OnAddNature();
            }
        }
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE_CLOSE) {
            mNatureFlag = 1;
            mModel.DoOpenAttributeViewRequest();
        }
    }

    /// <summary>
    /// On success the model raises ADD_ATTRIBUTE_RESULT, handled by OnAddAttributeResult, and also
    /// requests a view refresh.
    /// </summary>
    private void OnAddNature() {
        ASObject obj = new ASObject();
        obj["route_id"] = mRouteId;
        obj["attribute_id"] = mNatureId;
        mModel.DoAddAttributeRequest(obj);
    }

    private void OnClickBuyNature(uint detail) {
        if (detail == 1u) {
            OnAddNature();
        }
    }

    private void OnAddAttributeResult(object data) {
        ASObject obj = new ASObject();
        obj["route_id"] = mRouteId;
        mModel.DoOpenAttributeNatureRequest(obj);
    }

    /// <summary>
    /// Shows the battle info panel with the result's info; its fight button then sends
    /// DoBattleActionRequest for mRouteId.
    /// </summary>
    private void OnOpenBattleViewResult(object data) {
        AttributeGameBattleViewVO mVo = (AttributeGameBattleViewVO)data;
        mAttributeGameUserInfo.gameObject.SetActive(true);
        mAttributeGameUserInfo.Data = mVo.info;
    }

    private void OnAttributeGameUserInfo(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_FIGHT) {
            ASObject obj = new ASObject();
            obj["route_id"] = mRouteId;
            mModel.DoBattleActionRequest(obj);
        }
    }

    /// <summary>
    /// Each refresh goes to the route canvas, background view and box panel and hides the battle
    /// info panel, so a refresh after a win or reset closes it.
    /// </summary>
    private void OnOpenAttributeViewResule(object data) {
        AttributeGameViewVO mVo = (AttributeGameViewVO)data;
        mVo.natureFlag = mNatureFlag;
        mAttributeGameCanvas.Data = mVo;
        mAttributeGameView.Data = data;
        mAttributeGameBoxCanvas.Data = data;
        mAttributeGameUserInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// For an open route (flag &gt; 0) the id is stored and level_style picks the request: 1 opens
    /// the battle view, 2 claims the treasure, 3 opens the nature list. For flag &lt;= 0, only
    /// treasure routes react, by previewing possible rewards.
    /// </summary>
    private void OnAttributeGameCanvas(string type, object data) {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM) {
            AttributeRouteVO mVo = (AttributeRouteVO)data;
            XmlAttributegameRoute mRoute = XmlModel.Get<XmlAttributegameRoute>(mVo.id);
            if (mVo.flag > 0) {
                ASObject obj = new ASObject();
                obj["route_id"] = mVo.id;
                mRouteId = mVo.id;
                if (mRoute.level_style == 1) {
                    mModel.DoOpenBattleViewRequest(obj);
                }
                if (mRoute.level_style == 2) {
                    mModel.DoGetTreasureAwardRequest(obj);
                }
                if (mRoute.level_style == 3) {
                    mModel.DoOpenAttributeNatureRequest(obj);
                }
            }
            else if (mRoute.level_style == 2) {
                XmlAttributeGameTreasure mTreasure = XmlModel.Get<XmlAttributeGameTreasure>(mRoute.level_style_01);
                List<ResourceValue> mReward = new List<ResourceValue>();
                // reward is a '|' list of "bid,id" pairs, so "3,100|5,7" yields entries (bid 3, id
                // 100) and (bid 5, id 7).
                string[] mTreasureArr = mTreasure.reward.Split('|');
                for(int i = 0;i < mTreasureArr.Length;i++){
                    string[] mValue = mTreasureArr[i].Split(',');
                    ResourceValue mResouece = new ResourceValue();
                    mResouece.bid = int.Parse(mValue[0]);
                    mResouece.id = int.Parse(mValue[1]);
                    mReward.Add(mResouece);
                }
                RewardPopup.Show(mReward, null, "[ffd800]通過前面關卡有機率獲得獎勵", 1, string.Empty);
            }
        }
    }
}
