/*
 * Main tournament screen, with three tabs that each show one child panel and request that panel's
 * data from MatchMagicalModel. Results arrive through observers registered in Start and removed in
 * OnDestroy. Start hides the My Games and Situation tabs and all panels, then requests situation
 * data. The reply picks the first tab: Situation when time is left, otherwise Sign-up while mIs is
 * still true. The reply also shows the two hidden tabs only when the situation list is non-empty.
 * Return switches to the "Activity" module.
 */
using UnityEngine;

/// <summary>
/// 钻石竞技(比武大会)主界面
/// </summary>
public class MatchMagicalController : UIAutoCommitBehaviour
{
    public UITexture background;
    public Transform border;
    private UIToggle mTabMyGame;//我的比赛
    private UIToggle mTabSign;//报名界面
    private UIToggle mTabSituation;//比赛战况
    private UIButton mBtnReturn;//返回

    private MatchMagicalPanel mMatchMagicalPanel;
    private MagicBattleRevise mMagicBattleRevise;
    private MatchMagicalMyGame mMatchMagicalMyGame;
    private MatchMagicalModel mMatchMagicalModel;
    private MatchMagicalVO mData;
    /// <summary>
    /// Set in Start and when a situation reply has time left, and cleared by every tab switch.
    /// OnSituation only sends a fresh situation request while mIs is false, and a reply without
    /// time left only selects Sign-up while it is true.
    /// </summary>
    private bool mIs;

    protected override void Start()
    {
        mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
        mMatchMagicalModel.AddObserver("getMatchMagicalResult", OnGetMatchMagicalResult);
        mMatchMagicalModel.AddObserver("getMagicBattleReviseResult", OnGetMagicBattleReviseResult);
        mMatchMagicalModel.AddObserver("matchMyGameResult", OnMatchMyGameResult);
        SubUserInfoController.Show(gameObject.transform,37,-68);
        var tab = border.Get<Transform>("Tab");
        mTabMyGame = tab.Get<UIToggle>("TabMyGame");
        mTabSign = tab.Get<UIToggle>("TabSign");
        mTabSituation = tab.Get<UIToggle>("TabSituation");
        mBtnReturn = border.GetButton("BtnPanle/BtnReturn");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);
        mTabMyGame.gameObject.SetActive(false);
        mTabSituation.gameObject.SetActive(false);
        EventDelegate.Add(mTabMyGame.onChange, OnMyGame);
        EventDelegate.Add(mTabSign.onChange, OnSign);
        EventDelegate.Add(mTabSituation.onChange, OnSituation);
        mMatchMagicalPanel = this.Get<MatchMagicalPanel>("MatchMagicalPanel");
        mMagicBattleRevise = this.Get<MagicBattleRevise>("MagicBattleRevise");
        mMatchMagicalMyGame = this.Get<MatchMagicalMyGame>("MatchMagicalMyGame");
        // The height is never under 960. For example, a RealHeight of 800 gives 960 at y -400.
        background.height = Mathf.Max((int)Config.RealHeight, 960);
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        mMatchMagicalPanel.gameObject.SetActive(false);
        mMagicBattleRevise.gameObject.SetActive(false);
        mMatchMagicalMyGame.gameObject.SetActive(false);
        // No tab is selected here; the first selection waits for the situation reply.
        mTabSign.value = false;
        mIs = true;
        mMatchMagicalModel.DoMagicBattleReviseRequest();
        
    }

    private void OnClickReturn()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Activity");
    }


    /// <summary>
    /// The model outlives this screen, so the observers must be removed or they would keep calling
    /// into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (mMatchMagicalModel != null)
        {
            mMatchMagicalModel.RemoveObserver("getMatchMagicalResult", OnGetMatchMagicalResult);
            mMatchMagicalModel.RemoveObserver("getMagicBattleReviseResult", OnGetMagicBattleReviseResult);
            mMatchMagicalModel.RemoveObserver("matchMyGameResult", OnMatchMyGameResult);
            mMatchMagicalModel = null;
        }
    }

    #region 我的比赛
    /// <summary>
    /// The other tabs' onChange also fires when they turn off, so each handler acts only when its
    /// own toggle becomes true.
    /// </summary>
    private void OnMyGame()
    {
        if (mTabMyGame.value)
        {
            mMatchMagicalModel.DoMatchMyGameRequest();
            mMatchMagicalPanel.gameObject.SetActive(false);
            // The situation panel's position is reset before it is hidden, here and in OnSign.
            mMagicBattleRevise.ResetPnlPos();
            mMagicBattleRevise.gameObject.SetActive(false);
            mMatchMagicalMyGame.gameObject.SetActive(true);
            mIs = false;
        }

    }

    /// <summary>
    /// The payload is the MatchMagicalMyGameVO list from the model and is passed on unchanged.
    /// </summary>
    private void OnMatchMyGameResult(object data)
    {
        mMatchMagicalMyGame.Data = data;
        mMatchMagicalMyGame.InvalidNow();
    }
    #endregion

    #region 报名界面
    private void OnSign()
    {
        if (mTabSign.value)
        {
            mMatchMagicalModel.DoGetMatchMagicalRequest();
            mMatchMagicalPanel.gameObject.SetActive(true);
            mMagicBattleRevise.ResetPnlPos();
            mMagicBattleRevise.gameObject.SetActive(false);
            mMatchMagicalMyGame.gameObject.SetActive(false);
            mIs = false;
        }
    }

    /// <summary>
    /// The sign-up panel is also refreshed this way after a successful sign-up or hero change,
    /// because the model re-requests info in those cases.
    /// </summary>
    private void OnGetMatchMagicalResult(object data)
    {
        mMatchMagicalPanel.Data = (MatchMagicalVO)data;
        mMatchMagicalPanel.InvalidNow();
    }
    #endregion

    #region 比赛战况
    private void OnSituation()
    {
        if (mTabSituation.value)
        {
            if (!mIs)
            {
                mMatchMagicalModel.DoMagicBattleReviseRequest();
            }
            mIs = false;
            mMatchMagicalPanel.gameObject.SetActive(false);
            mMagicBattleRevise.gameObject.SetActive(true);
            mMatchMagicalMyGame.gameObject.SetActive(false);
        }
    }

    private void OnGetMagicBattleReviseResult(object data)
    {
        // The list comes from the model's stored copy, and the event payload is only the left
        // time.
        mMagicBattleRevise.Data = mMatchMagicalModel.MagicBattleReviseVO;
        mMagicBattleRevise.LeftTime = (int) data;
        mMagicBattleRevise.InvalidNow();
        // For example, a left time of 120 selects Situation and sets mIs. A left time of 0 selects
        // Sign-up only if mIs is still true from Start or an earlier reply.
        if (mMagicBattleRevise.LeftTime > 0)
        {
            mTabSituation.value = true;
            mIs = true;
        }
        else if (mIs)
        {
            mTabSign.value = true;
        }
        // Only the Sign-up tab remains visible when the list is empty.
        if (mMatchMagicalModel.MagicBattleReviseVO.Count == 0)
        {
            mTabMyGame.gameObject.SetActive(false);
            mTabSituation.gameObject.SetActive(false);
        }
        else
        {
            mTabMyGame.gameObject.SetActive(true);
            mTabSituation.gameObject.SetActive(true);
        }
    }
    #endregion
}
