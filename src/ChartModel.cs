/*
 * Keeps the drop chart for three item categories and refreshes each entry's state from the server.
 * The constructor registers two socket callbacks and builds the hero, equipment and treasure lists
 * once, from XmlDropSearch entries of major type 7, 1 and 3. A panel response writes server states
 * into those same ChartVO objects in place and then notifies "GetChartPanelResult", so views
 * holding the lists see the new states. A separate request returns the player's stage maximum,
 * which is passed to observers as a ChartFubenMaxVO under "GetFubenMaxResult".
 */
using System;
using System.Collections.Generic;

public class ChartModel : Model
{
    private SocketManager mSocketManager;
    private List<ChartVO> mHero;
    private List<ChartVO> mEquip;
    private List<ChartVO> mTreasure;
    private Object mCopy;

    public ChartModel()
    {
        //注册协议
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)ServiceConst.CHART_SC, (int)ServiceConst.CHART_GET_PANEL, OnGetChartPanel, true);
        mSocketManager.RegisterCallback((int)ServiceConst.FUBEN_SC, (int)ServiceConst.FUBEN_GET_PLAYER_MAX, OnGetFubenMax, true);
        // The lists must exist before CreatData fills them and before any panel response updates
        // their states.
        mHero = new List<ChartVO>();
        mEquip = new List<ChartVO>();
        mTreasure = new List<ChartVO>();
        CreatData();
    }

    private void OnGetFubenMax(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true)==true)
        {
            var vo = ObjectHelper.Get<ChartFubenMaxVO>(response);
            NotifyAnObserver("GetFubenMaxResult", vo);
        }
    }

    //请求关卡点数
    public void DoGetFubenMax()
    {
        mSocketManager.PushMessage((int)ServiceConst.FUBEN_SC, (int)ServiceConst.FUBEN_GET_PLAYER_MAX);
    }

    //请求表子面板信息
    private void OnGetChartPanel(ASObject response, ASObject request)
    {
        var result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            mCopy = null;
            CreatReal(mHero, response, "herodata");
            CreatReal(mEquip, response, "itemdata");
            CreatReal(mTreasure, response, "treasuredata");

			NotifyAnObserver("GetChartPanelResult");
        }
        else
        {
            Alert.Show(result.msg, string.Empty, (uint)CloseAlertType.COMFIRM, null, null);
        }
    }

    public void DoGetChartPanelRequest()
    {
        // 重新获取掉落表信息
        mSocketManager.PushMessage((int)ServiceConst.CHART_SC, (int)ServiceConst.CHART_GET_PANEL);
    }

    /// <summary>
    /// Each entry under the response key is an [id, state] pair, and every ChartVO whose drop id
    /// equals the id gets that state. For [[12, 2]], the item with dropSearch.id 12 gets state 2.
    /// Ids with no match are skipped, unlisted items keep their old state, and a repeated id ends
    /// with the last pair's state.
    /// </summary>
    private void CreatReal(List<ChartVO> list, ASObject response, string str)
    {
        List<int[]> getStateList = ObjectHelper.Get<List<int[]>>(response[str]);
        for (int i = 0; i < getStateList.Count; i++)
        {
            int[] tmp = getStateList[i];
            for (int j = 0; j < list.Count; j++)
            {
                if (tmp[0] == list[j].dropSearch.id)
                {
                    list[j].state = tmp[1];
                }
            }
        }
    }

    private void CreatData()
    {
        // An entry lands in at most one list because the three type values differ, and entries of
        // any other major type are left out.
        List<XmlDropSearch> dropSearchList = XmlModel.GetAll<XmlDropSearch>();
        for (int i = 0; i < dropSearchList.Count; i++)
        {
            //武将
            if (dropSearchList[i].major_type == 7)
            {
                ChartVO vo = new ChartVO();
                vo.dropSearch = dropSearchList[i];
                mHero.Add(vo);
            }
            //装备
            if (dropSearchList[i].major_type == 1)
            {
                ChartVO vo = new ChartVO();
                vo.dropSearch = dropSearchList[i];
                mEquip.Add(vo);
            }
            //法宝
            if (dropSearchList[i].major_type == 3)
            {
                ChartVO vo = new ChartVO();
                vo.dropSearch = dropSearchList[i];
                mTreasure.Add(vo);
            }
        }
    }

    public List<ChartVO> Heros
    {
        get { return mHero; }
    }

    public List<ChartVO> Equips
    {
        get { return mEquip; }
    }

    public List<ChartVO> Treasures
    {
        get { return mTreasure; }
    }

    public Object Copy
    {
        get { return mCopy; }
        set { mCopy = value; }
    }
}
