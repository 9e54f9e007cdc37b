/*
 * Main screen of the trial. Start registers observers on HellBattleModel, requests the current
 * state and positions elements relative to Config.RealHeight. It also finds every sub-panel and
 * hides it. Server replies arrive as named notifications. GetHellBattleResult stores a
 * HellBattleVO and redraws, and CommitData then shows at most one panel, chosen by tmp_property,
 * is_break and last_day_add. The start button leads to InitBreakHellResult, or else to
 * InitBreakHellFalseResult, which asks for the buy price and opens the buy popup. OnDestroy
 * removes every observer that Start added.
 */
using UnityEngine;
using System.Xml.Serialization;
/************************************************************************
 * FileName:        HellBattleController.cs
 * ClassName:       HellBattleController,
 *                  
 * Description:     地狱试炼控制类
 *                 
 ***********************************************************************/
public class HellBattleController : UIScriptBehaviour
{
    /// <summary>
    /// HellBattleModel 数据类的实例化对象，用于和服务端交互
    /// </summary>
    private HellBattleModel mHellBattleModel;
    /// <summary>
    /// 第一次打开界面显示面板
    /// </summary>
    private Transform mHellBattleNormal;
    /// <summary>
    /// 游戏说明
    /// </summary>
    private HellBattleExplain mHellBattleExplain;
    /// <summary>
    /// 排行榜
    /// </summary>
    private HellBattleRankController mHellBattleRank;
    /// <summary>
    /// 隔日登陆临时属性加成显示界面
    /// </summary>
    private HellBattleBuffController mHellBattleBuff;
    /// <summary>
    /// 闯关过程中临时属性加成显示界面
    /// </summary>
    private HellBattleWinBuffController mHellBattleWinBuff;
    /// <summary>
    /// 隔日登陆关卡显示界面（上次闯关信息）
    /// </summary>
    private HellBattleCopyController mHellBattleCopy;
    /// <summary>
    /// 重置后，开始闯关
    /// </summary>
    private HellBattleStartController mHellBattleStart;
    /// <summary>
    /// 通关后，获奖展示
    /// </summary>
    private HellBattleRewardController mHellBattleReward;
    /// <summary>
    /// 购买重置次数
    /// </summary>
    private HellBattleBuyController mHellBattleBuy;

    private UIScriptBehaviour mHellBattleAuto;
    private UIScriptBehaviour mHellBattleAutoReward;
    private UIButton mBtnExplain;
    private UIButton mBtnRank;
    private UIButton mBtnStart;
    /// <summary>
    /// 地狱商店
    /// </summary>
    private UIButton mBtnHellStore;
    /// <summary>
    /// 挑战剩余次数
    /// </summary>
    private UILabel mLblPlayTimes;
    /// <summary>
    /// 总星数
    /// </summary>
    private UILabel mLblDesc;
    /// <summary>
    /// 上次开始时间
    /// </summary>
    private UILabel mLblLeftTime;
    /// <summary>
    /// 延迟加载
    /// </summary>
    protected override void Start()
    {
        mHellBattleModel = ModelManager.GetModel<HellBattleModel>();
        // Paired with RemoveHellStoreCallback in OnDestroy.
        mHellBattleModel.AddHellStoreCallback();

        //打开界面发送信息
        mHellBattleModel.DoGetHellBattleRequest();
        //收到消息后，调用回调函数
        mHellBattleModel.AddObserver("GetHellBattleResult", OnGetHellBattleResult);
        // Each observer added here has a matching RemoveObserver in OnDestroy; a new observer
        // needs one there too.
        mHellBattleModel.AddObserver("GetHellOrderResult", OnGetHellOrderResult);
        mHellBattleModel.AddObserver("InitBreakHellResult", OnInitBreakHellResult);
        mHellBattleModel.AddObserver("GoToPlay", OnGoToPlay);
        mHellBattleModel.AddObserver("StartBreakHellResult", OnStartBreakHellResult);
        mHellBattleModel.AddObserver("InitBreakHellFalseResult", OnInitBreakHellFalseResult);
        mHellBattleModel.AddObserver("PreBuyHellResult", OnPreBuyHellResult);
        mHellBattleModel.AddObserver("OPEN_HELL_STORE_SUCCEED", OnOpenHellStoreSucceed);
        mHellBattleModel.AddObserver("PassThreeResult", OnPassThreeResult);
        UITexture texBackground = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is never shorter than 960: RealHeight 1136 gives 1136, while 800 gives
        // 960.
        texBackground.height = Mathf.Max((int)Config.RealHeight, 960);
        // Half the real height down: RealHeight 1136 puts it at y -568.
        texBackground.transform.localPosition = new Vector3(0, (-Config.RealHeight) / 2, 0);

        //游戏说明初始化及关闭界面
        mHellBattleExplain = UnityHelper.Get<HellBattleExplain>(transform, "Explain");
        this.mHellBattleExplain.gameObject.SetActive(false);

        //排行榜初始化及关闭界面
        mHellBattleRank = UnityHelper.Get<HellBattleRankController>(transform, "HellBattleRankPanle");
        this.mHellBattleRank.gameObject.SetActive(false);

        Transform hellStore = UnityHelper.Get<Transform>(transform, "HellBattleNormal/Border");
        hellStore.localPosition = new Vector3(0, -100);
        this.mBtnExplain = UnityHelper.GetButton(hellStore, "BtnExplain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);
        this.mBtnRank = UnityHelper.GetButton(hellStore, "BtnRank");
        EventDelegate.Add(mBtnRank.onClick, OnClickRank);



        Transform bottom = UnityHelper.Get<Transform>(transform, "HellBattleNormal/Bottom");
        // The bottom bar sits 140 above the screen's lower edge: RealHeight 1136 gives y = -1136 +
        // 140 = -996.
        bottom.localPosition = new Vector3(-300, -Config.RealHeight + 120 + 20);
        this.mLblPlayTimes = UnityHelper.GetLabel(bottom, "LabelPlayTime");
        this.mLblPlayTimes.text = string.Empty;

        this.mLblDesc = UnityHelper.GetLabel(bottom, "LabelDesc");
        this.mLblDesc.text = string.Empty;

        this.mLblLeftTime = UnityHelper.GetLabel(bottom, "LabelLeftTime");
        this.mLblLeftTime.text = string.Empty;

        //进入第一个界面开始按钮
        this.mBtnStart = UnityHelper.GetButton(transform, "HellBattleNormal/BtnStart");
        mBtnStart.transform.localPosition = new Vector3(0, (-Config.RealHeight) / 2);
        EventDelegate.Add(mBtnStart.onClick, OnClickStart);

        // The normal panel stays hidden here; CommitData decides whether it shows.
        mHellBattleNormal = UnityHelper.Get<Transform>(transform, "HellBattleNormal");

        //这一段包括下面的隔天登陆挑战buff界面，隔天登陆上次挑战界面，重置挑战界面，点击重置进入挑战界面
        this.mHellBattleNormal.gameObject.SetActive(false);

        mHellBattleBuff = UnityHelper.Get<HellBattleBuffController>(transform, "HellBattleBuffPanel");
        // Every sub-panel starts hidden, and the notification handlers or CommitData switch them
        // on.
        mHellBattleBuff.gameObject.SetActive(false);
        mHellBattleWinBuff = UnityHelper.Get<HellBattleWinBuffController>(transform, "HellBattleWinBuff");
        mHellBattleWinBuff.gameObject.SetActive(false);
        mHellBattleCopy = UnityHelper.Get<HellBattleCopyController>(transform, "HellBattleCopyPanel");
        mHellBattleCopy.gameObject.SetActive(false);
        mHellBattleStart = UnityHelper.Get<HellBattleStartController>(transform, "HellBattleStart");
        mHellBattleStart.transform.localPosition = new Vector3(0, (-Config.RealHeight) / 2);
        mHellBattleStart.gameObject.SetActive(false);
        mHellBattleReward = UnityHelper.Get<HellBattleRewardController>(transform, "HellBattleReward");
        mHellBattleReward.transform.localPosition = new Vector3(0, (-Config.RealHeight) / 2);
        mHellBattleReward.gameObject.SetActive(false);
        mHellBattleBuy = UnityHelper.Get<HellBattleBuyController>(transform, "HellBattleBuy");
        mHellBattleBuy.transform.localPosition = new Vector3(0, (-Config.RealHeight) / 2);
        mHellBattleBuy.gameObject.SetActive(false);

        mBtnHellStore = UnityHelper.GetButton(transform, "HellBattleNormal/Border/HellStore");
        EventDelegate.Add(mBtnHellStore.onClick, OnClickHellStore);

        GameObject go1 = UnityHelper.GetObject(transform, "HellBattleAuto");
        // These controllers are attached by name through ScriptManager, so they are held as the
        // UIScriptBehaviour base type.
        this.mHellBattleAuto = ScriptManager.AddScript(go1, "HellBattleAutoController");
        // When the auto panel fires its trigger, the whole screen refreshes by requesting the
        // state again.
        mHellBattleAuto.onTrigger = OnHellBattleAutoTrigger;

        GameObject go2 = UnityHelper.GetObject(transform, "HellBattleAuto/Canvas/HellBattleAutoReward");
        this.mHellBattleAutoReward = ScriptManager.AddScript(go2, "HellBattleAutoRewardController");

        base.Start();
    }

    void OnDestroy()
    {
        // Guards against OnDestroy running when Start never set the model.
        if(mHellBattleModel != null)
        {
            mHellBattleModel.RemoveObserver("GetHellBattleResult", OnGetHellBattleResult);
            mHellBattleModel.RemoveObserver("GetHellOrderResult", OnGetHellOrderResult);
            mHellBattleModel.RemoveObserver("InitBreakHellResult", OnInitBreakHellResult);
            mHellBattleModel.RemoveObserver("GoToPlay", OnGoToPlay);
            mHellBattleModel.RemoveObserver("StartBreakHellResult", OnStartBreakHellResult);
            mHellBattleModel.RemoveObserver("InitBreakHellFalseResult", OnInitBreakHellFalseResult);
            mHellBattleModel.RemoveObserver("PreBuyHellResult", OnPreBuyHellResult);
            mHellBattleModel.RemoveObserver("OPEN_HELL_STORE_SUCCEED", OnOpenHellStoreSucceed);
            mHellBattleModel.RemoveObserver("PassThreeResult", OnPassThreeResult);

            mHellBattleModel.RemoveHellStoreCallback();
            // Cleared so that a second call does not remove the observers again.
            mHellBattleModel = null;
        }
    }
    private void OnPassThreeResult(object data)
    {
        // Both auto panels receive the same pass-three payload.
        mHellBattleAuto.gameObject.SetActive(true);
        this.mHellBattleAuto.Data = data;
        mHellBattleAutoReward.Data = data;
    }
    private void OnHellBattleAutoTrigger(string type, object data)
    {
        mHellBattleModel.DoGetHellBattleRequest();
    }

    private void OnOpenHellStoreSucceed(System.Object data)
    {
        bool isOpen = (bool)data;
        // The Unity object test is false when the button is missing or destroyed.
        if (!mBtnHellStore)
            return;
        Transform flag = mBtnHellStore.transform.Find("NumberFlag");
        // The badge shows only when the store is open and the user is level 65 or higher;
        // otherwise any existing badge is removed.
        if (isOpen && GlobalModel.GetUser().level >= 65)
        {
            // The child name NumberFlag, set just below, is what this Find relies on to avoid
            // adding a second badge.
            if (flag == null)
            {
                //添加数字标志
                GameObject prefab = AssetManager.LoadAtModule("NumberFlag", "City");
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.name = "NumberFlag";
                go.transform.parent = mBtnHellStore.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(36, 33, 0);


                UISprite sp_Btn = mBtnHellStore.GetComponent<UISprite>();
                UISprite sp_Number = go.GetComponent<UISprite>();
                if (sp_Btn != null)
                {
                    // The badge draws two depth steps above the button. If the button has no
                    // UISprite, the prefab's depth is kept.
                    sp_Number.depth = sp_Btn.depth + 2;
                }
            }
        }
        else
        {
            if (flag != null)
                UnityEngine.GameObject.Destroy(flag.gameObject);
        }
    }

    private void OnPreBuyHellResult(System.Object data)
    {
        mHellBattleBuy.gameObject.SetActive(true);
        mHellBattleBuy.Data = data;
        // After the price data is assigned, the popup is asked to redraw, in the same way
        // OnGetHellBattleResult redraws this screen.
        this.mHellBattleBuy.InvalidNow();
    }

    private void OnInitBreakHellFalseResult(System.Object data)
    {
        // A failed start leads straight to the pre-buy request, whose reply opens the buy popup
        // through OnPreBuyHellResult.
        mHellBattleModel.DoPreBuyHellResquest();
    }

    private void OnStartBreakHellResult(System.Object data)
    {
        BattleHellRewardValue value = (BattleHellRewardValue)data;
        // The reward panel opens only when the reply carries a reward; otherwise nothing changes
        // on screen.
        if (value.reward != null)
        {
            mHellBattleReward.gameObject.SetActive(true);
            mHellBattleReward.Data = value;
        }
    }

    private void OnGoToPlay(System.Object data)
    {
        mHellBattleNormal.gameObject.SetActive(false);
        mHellBattleBuff.gameObject.SetActive(false);
        mHellBattleWinBuff.gameObject.SetActive(false);
        mHellBattleStart.gameObject.SetActive(false);
        // A null payload falls back to the HellBattleVO last stored in mData by
        // OnInitBreakHellResult or OnGetHellBattleResult.
        data = data != null ? data : mData;

        HellBattleVO last_property = (HellBattleVO)data;
        mHellBattleCopy.gameObject.SetActive(true);
        mHellBattleCopy.Data = last_property;
    }

    private void OnInitBreakHellResult(System.Object data)
    {
        mHellBattleNormal.gameObject.SetActive(false);
        HellBattleVO vo = (HellBattleVO)data;
        // Kept in mData so that OnGoToPlay can reuse it when its own payload is null.
        mData = vo;
        // The three checks are separate ifs. A value matching none of them leaves only the hidden
        // normal panel, with nothing new shown.
        if (vo.last_day_add == (int)HellBattlePlayType.Normal)
        {
            mHellBattleCopy.gameObject.SetActive(true);
            mHellBattleCopy.Data = vo;
        }
        if (vo.last_day_add == (int)HellBattlePlayType.Bonus)
        {
            mHellBattleBuff.gameObject.SetActive(true);
            // The buff panel receives last_property, not the whole VO.
            mHellBattleBuff.Data = vo.last_property;
        }
        if (vo.last_day_add == (int)HellBattlePlayType.Settlement)
        {
            mHellBattleStart.gameObject.SetActive(true);
        }
    }

    private void OnGetHellOrderResult(System.Object data)
    {
        this.mHellBattleRank.gameObject.SetActive(true);
        this.mHellBattleRank.Data = data;
    }

    private void OnGetHellBattleResult(System.Object data)
    {
        mData = data;
        // Redraws through CommitData with the state just stored.
        InvalidNow();
    }

    private void OnClickStart()
    {

        AudioManager.PlayButtonSound();
        // The reply arrives as InitBreakHellResult on success or InitBreakHellFalseResult
        // otherwise.
        mHellBattleModel.DoInitBreakHellRequest();
    }

    private void OnClickExplain()
    {
        AudioManager.PlayButtonSound();
        this.mHellBattleExplain.gameObject.SetActive(true);
    }

    private void OnClickRank()
    {
        AudioManager.PlayButtonSound();
        // The rank panel opens only when the reply reaches OnGetHellOrderResult.
        mHellBattleModel.DoGetHellOrderRequest();
    }

    protected override void CommitData()
    {
        // Null data leaves the screen unchanged.
        if (mData != null)
        {
            //这一段包括下面的隔天登陆挑战buff界面，隔天登陆上次挑战界面，重置挑战界面，点击重置进入挑战界面
            mHellBattleNormal.gameObject.SetActive(false);
            // Every panel is hidden first, so the branches below show at most one.
            mHellBattleBuff.gameObject.SetActive(false);
            mHellBattleWinBuff.gameObject.SetActive(false);
            mHellBattleStart.gameObject.SetActive(false);
            mHellBattleCopy.gameObject.SetActive(false);
            mHellBattleAuto.gameObject.SetActive(false);

            HellBattleVO vo = (HellBattleVO)mData;
            this.mLblPlayTimes.text = "挑戰次數：" + vo.reset_num;
            this.mLblPlayTimes.MakePixelPerfect();
            this.mLblDesc.text = "[01fd30]闖關：" + vo.floor + "  得星：" + vo.total_star;
            this.mLblDesc.MakePixelPerfect();
            this.mLblLeftTime.text = "上次闖關開始時間:\n[01fd30]" + vo.break_start_time + "\n[f80202]闖關排名與初始屬性均以\n昨日闖關開始時間為準";
            this.mLblLeftTime.MakePixelPerfect();

            // Priority order: if there are temporary properties and is_break is non-zero, the
            // win-buff panel shows. If is_break is 0, the normal start panel shows. Otherwise
            // last_day_add picks the copy, buff or start panel.
            if (vo.tmp_property.Count > 0 && vo.is_break != 0)
            {
                mHellBattleWinBuff.gameObject.SetActive(true);
                mHellBattleWinBuff.Data = mData;
            }
            else if (vo.is_break == 0)
            {
                mHellBattleNormal.gameObject.SetActive(true);
            }
            else
            {
                if (vo.last_day_add == (int)HellBattlePlayType.Normal)
                {
                    mHellBattleCopy.gameObject.SetActive(true);
                    mHellBattleCopy.Data = vo;
                }
                if (vo.last_day_add == (int)HellBattlePlayType.Bonus)
                {
                    mHellBattleBuff.gameObject.SetActive(true);
                    mHellBattleBuff.Data = vo.last_property;
                }
                if (vo.last_day_add == (int)HellBattlePlayType.Settlement)
                {
                    mHellBattleStart.gameObject.SetActive(true);
                }
            }

        }
    }

    private void OnClickHellStore()
    {
        // This is the same level 65 threshold that gates the store badge.
        if (GlobalModel.GetUser().level < 65)
        {
            LabelAlert.Show("65級開放");
            return;
        }
        ModuleManager.Show("HellStore");
    }
}
