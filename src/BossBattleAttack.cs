/*
 * Drives the attack panel of a boss battle. CommitData fills the labels and buttons from a
 * BossBattleVO set through Data, and button clicks send requests through BossBattleModel. Their
 * results come back through four observer callbacks that Start registers and OnDestroy removes.
 * Two one-second timers, TimeHandler for the attack cooldown and InspireTimeHandler for the
 * inspire cooldown, count down fields of the shared VO and restore the buttons at zero. The click
 * and result handlers dereference mData without a null check, so they rely on Data having been set
 * first.
 */
using UnityEngine;

/// <summary>
/// boss 战场 攻击面板 
/// </summary>
public class BossBattleAttack : UIAutoCommitBehaviour {

    /******************************************外部的控件绑定**************************************/

    /// <summary>
    /// 鼓舞 buff 信息
    /// </summary>
    public UILabel lblBuff;
    /// <summary>
    /// 参与伤害信息
    /// </summary>
    public UILabel lblDangerDesc;
    /// <summary>
    /// 排行
    /// </summary>
    public UILabel lblRank;
    /// <summary>
    /// 普通挂机显示文字
    /// </summary>
    public UILabel lblAutoNormal;
    /// <summary>
    /// 选中挂机显示文字
    /// </summary>
    public UILabel lblAutoSelect;

    /// <summary>
    /// 金币容器
    /// </summary>
    public Transform Gold;
    /// <summary>
    /// 银币容器
    /// </summary>
    public Transform Silver;
    /// <summary>
    /// 金钱鼓舞
    /// </summary>
    public UIButton btnBuffS;
    /// <summary>
    /// 元宝鼓舞
    /// </summary>
    public UIButton btnBuffG;
    /// <summary>
    /// 攻击技能
    /// </summary>
    public UIButton btnAttack;
    /// <summary>
    /// 挂机技能
    /// </summary>
    public UIButton btnAutoAttack;
    /// <summary>
    /// 复活技能
    /// </summary>
    public UIButton btnRevive;
    /****************************************属性**********************************/
    protected UILabel mLblBtnAttack;
    protected UILabel mLblBtnBuffS;
    protected UILabel mLblGold;
    protected UILabel mLblSilver;
    protected UILabel mLblRevive;

    protected BossBattleVO mData;
    protected BossBattleModel mBossBattleModel;
    /// <summary>
    /// Counts revives since the last CommitData and raises the revive cost shown after each revive.
    /// </summary>
    protected int mReviveNum;
    /// <summary>
    /// 开始监听相关按钮事件 加载 默认值
    /// </summary>
    protected override void Start()
    {
        /*******************************监听相关注册消息********************************/
        mBossBattleModel = ModelManager.GetModel<BossBattleModel>();
        // Each result callback is registered under a message name, and OnDestroy removes it with
        // the same name and handler.
        mBossBattleModel.AddObserver("inspirProcResult", OnInspirProcResult);
        mBossBattleModel.AddObserver("decColdResult", OnDecColdResult);
        mBossBattleModel.AddObserver("autoAttackResult", OnAutoAttackResult);
        mBossBattleModel.AddObserver("stopAutoAttackResult", OnStopAutoAttackResult);

		EventDelegate.Add(btnBuffS.onClick, OnClickBuffS);
		EventDelegate.Add(btnBuffG.onClick, OnClickBuffG);
		EventDelegate.Add(btnAttack.onClick, OnClickAttack);
		EventDelegate.Add(btnAutoAttack.onClick, OnClickAuto);
		EventDelegate.Add(btnRevive.onClick, OnClickRevive);

        mLblBtnAttack = btnAttack.GetComponentInChildren<UILabel>();
        mLblBtnBuffS = UnityHelper.GetLabel(btnBuffS, "Label");
        //清空字符串
        mLblBtnBuffS.text = string.Empty;
        mLblBtnBuffS.MakePixelPerfect();

        mLblGold = Gold.GetComponentInChildren<UILabel>();
        mLblSilver = Silver.GetComponentInChildren<UILabel>();

        mLblRevive = UnityHelper.GetLabel(btnRevive, "LabelGold");
        base.Start();
    }


   
    /// <summary>
    /// 销毁监听
    /// </summary>
    void OnDestroy()
    {
        // mBossBattleModel is only assigned in Start, so this check covers a destroy that happens
        // before Start ran.
        if (mBossBattleModel != null)
        {
            mBossBattleModel.RemoveObserver("inspirProcResult", OnInspirProcResult);
            mBossBattleModel.RemoveObserver("decColdResult", OnDecColdResult);
            mBossBattleModel.RemoveObserver("autoAttackResult", OnAutoAttackResult);
            mBossBattleModel.RemoveObserver("stopAutoAttackResult", OnStopAutoAttackResult);
        }

        // Both timers are removed so that no handler keeps decrementing mData once the panel is
        // gone.
        UpdateManager.GetInstance().RemoveTimerHandler(InspireTimeHandler);
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    /// <summary>
    /// 点击自动 开始自动 或 取消自动
    /// </summary>
    protected virtual void OnClickAuto()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // The click toggles auto attack from the current flag, but the flag and its labels only
        // change when the matching result callback arrives.
        if (mData.auto_attack == 1)       // 取消自动挂机 消息
        {
            mBossBattleModel.DoStopAutoAttackRequest();
        }
        else         // 自动挂机 消息
        {
            mBossBattleModel.DoAutoAttackRequest();
        }
    }

    /// <summary>
    /// 自动挂机 成功
    /// </summary>
    /// <param name="data"></param>
    private void OnAutoAttackResult(object data)
    {
        // The server confirmed auto attack, so the local flag is updated and the selected label
        // replaces the normal one.
        mData.auto_attack = 1;
        lblAutoNormal.gameObject.SetActive(false);
        lblAutoSelect.gameObject.SetActive(true);
    }
    /// <summary>
    /// 　取消自动挂机
    /// </summary>
    /// <param name="data"></param>
    private void OnStopAutoAttackResult(object data)
    {

        mData.auto_attack = 0;
        lblAutoSelect.gameObject.SetActive(false);
        lblAutoNormal.gameObject.SetActive(true);
    }
    /// <summary>
    /// 点击攻击
    /// </summary>
    protected virtual void OnClickAttack()
    {
       
        
        AudioManager.GetInstance().PlaySound("normal_button");
        // An attack request is only sent once the cooldown has reached zero; otherwise a toast
        // tells the player to wait for revival.
        if (mData.cold_time <= 0)
        {
            mBossBattleModel.DoAttackBossRequest();
        }
        else
        {
            LabelAlert.Show("主人您已陣亡，請等候復活時間", null);
        }
    }
    /// <summary>
    /// 复活 舒心消息
    /// </summary>
    protected virtual void OnClickRevive()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        mBossBattleModel.DoDecColdRequest();
    }
    /// <summary>
    /// 复活 结果
    /// </summary>
    /// <param name="data"></param>
    private void OnDecColdResult(object data)
    {
        // The cooldown is cleared at once, and the revive cost shown grows by 10 per revive,
        // capped at 50. For example, reset_proc 20 after the second revive gives 20+10*2=40;
        // reset_proc 30 after three revives gives 60, which is shown as 50.
        mReviveNum++;
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

        
        mData.cold_time = 0;
        mLblBtnAttack.text = "攻擊";

        btnRevive.isEnabled = false;

        int num = mData.reset_proc;
        num += 10 * mReviveNum;
        num = num > 50 ? 50 : num;
        mLblRevive.text = "" + num;
        mLblRevive.MakePixelPerfect();
    }

    /// <summary>
    /// 点击鼓舞金币
    /// </summary>
    protected virtual void OnClickBuffS()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // Both inspire buttons send the same request and differ only in proc_type: 1 for btnBuffS,
        // 2 for btnBuffG.
        ASObject data = new ASObject();
        data["proc_type"] = 1;
        mBossBattleModel.DoInspirProcRequest(data);
    }
    /// <summary>
    /// 点击鼓舞元宝
    /// </summary>
    protected virtual void OnClickBuffG()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ASObject data = new ASObject();
        data["proc_type"] = 2;
        mBossBattleModel.DoInspirProcRequest(data);
    }
    /// <summary>
    /// 鼓舞 结果
    /// </summary>
    /// <param name="data"></param>
    private void OnInspirProcResult(object data)
    {
        // Any running inspire countdown is removed before the result decides whether to start a
        // new one.
        UpdateManager.GetInstance().RemoveTimerHandler(InspireTimeHandler);

        ASObject val = (ASObject)data;
        // The result object carries coldtime and suc_flag, both read with direct int casts.
        mData.inspire_time = (int)val["coldtime"];

        //鼓舞冷却时间
        if (mData.inspire_time > 0)
        {
            btnBuffS.isEnabled = false;
            // The label is emptied and resized before the formatted time is written.
            mLblBtnBuffS.text = string.Empty;
            mLblBtnBuffS.MakePixelPerfect();
            mLblBtnBuffS.text = FormatTime(mData.inspire_time);
            // Ticks every second; InspireTimeHandler removes itself when the time reaches zero.
            UpdateManager.GetInstance().AddTimerHandler(InspireTimeHandler, 1.0f, -1);
        }
        else
        {
            btnBuffS.isEnabled = true;
        }
        //鼓舞成功 +5%
        if ((int)val["suc_flag"] == 1)
        {
            // A successful inspire adds 5 percentage points, so an ht_add of 10 becomes 15 and the
            // label reads 15%.
            mData.ht_add += 5;
        }
        //update 攻击
        lblBuff.text = "傷害加成：" + mData.ht_add + "%";
        lblBuff.MakePixelPerfect();
    }
    /// <summary>
    /// 数据绑定
    /// </summary>
    public object Data
    {
        // Any value that is not a BossBattleVO becomes null, and CommitData then does nothing.
        set { mData = value as BossBattleVO; }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // A fresh VO resets the revive count and stops both countdowns before rebuilding every
            // label, so timers from earlier data never run on.
            mReviveNum = 0;
            UpdateManager.GetInstance().RemoveTimerHandler(InspireTimeHandler);
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            //初始化 buff显示
            lblBuff.text = "傷害加成：" + mData.ht_add + "%";
            lblBuff.MakePixelPerfect();

            //伤害 伤害排名  初始化显示
            decimal hero_hp_scala = System.Math.Abs(System.Math.Round((decimal)mData.self_hurt[1] * 100 / (decimal)mData.max_boss_hp, 2));
            // Nonzero damage that rounds to 0.00, such as 30 of 1,000,000 (0.003), is shown as
            // 0.01 so that it never reads as no damage.
            string strtemp = hero_hp_scala.ToString("0.00") == "0.00" && (mData.self_hurt[1] != 0) ? "0.01" : hero_hp_scala.ToString("0.00");
            // self_hurt holds the attack count at index 0, the damage at index 1 and the rank at
            // index 2.
            lblDangerDesc.text = "已攻擊" + mData.self_hurt[0] + "次,共造成傷害" + mData.self_hurt[1] + "(" + strtemp + "%)";
            lblDangerDesc.MakePixelPerfect();

            lblRank.text = "傷害排名：" + mData.self_hurt[2];
            lblRank.MakePixelPerfect();

            //消耗

            for (int i = 0; i < mData.consume.Length; i++)
            {
                // Type 1 goes to the silver label and every other type to the gold label; a later
                // entry of the same kind overwrites an earlier one.
                if (mData.consume[i].type == 1)
                {
                    mLblSilver.text = mData.consume[i].num + "";
                }
                else
                {
                    mLblGold.text = mData.consume[i].num + "";
                }
            }
            //攻击冷却时间
            if (mData.cold_time > 0)
            {
                // During a cooldown the attack button shows the remaining time; the revive button
                // is left alone here and TimeHandler enables it on its first tick.
                mLblBtnAttack.text = FormatTime(mData.cold_time);
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }
            else
            {
               
                mLblBtnAttack.text = "攻擊";
                btnRevive.isEnabled = false;
            }
            //鼓舞冷却时间
            if (mData.inspire_time > 0)
            {
                btnBuffS.isEnabled = false;
                mLblBtnBuffS.text = FormatTime(mData.inspire_time);
                UpdateManager.GetInstance().AddTimerHandler(InspireTimeHandler, 1.0f, -1);
            }
            else
            {
                btnBuffS.isEnabled = true;
            }

            //自动挂机
            lblAutoSelect.gameObject.SetActive(false);
            lblAutoNormal.gameObject.SetActive(false);
            if (mData.auto_attack == 1)
            {
                lblAutoSelect.gameObject.SetActive(true);
            }
            else
            {
                lblAutoNormal.gameObject.SetActive(true);
            }
            //显示 当前复活消耗
            mLblRevive.text = "" + mData.reset_proc;
            mLblRevive.MakePixelPerfect();
        }
    }
    /// <summary>
    ///　鼓舞时间 定时器
    /// </summary>
    private void InspireTimeHandler()
    {
        // Decrements before formatting, so the first tick already shows one second less.
        mData.inspire_time--;

        mLblBtnBuffS.text = FormatTime(mData.inspire_time);

        if (mData.inspire_time <= 0)
        {
            mLblBtnBuffS.text = string.Empty;
            mLblBtnBuffS.MakePixelPerfect();
            UpdateManager.GetInstance().RemoveTimerHandler(InspireTimeHandler);
            btnBuffS.isEnabled = true;
        }
    }
    /// <summary>
    /// 复活 时间  定时器
    /// </summary>
    private void TimeHandler()
    {
        mData.cold_time--;
        mLblBtnAttack.text = FormatTime(mData.cold_time);
        // The revive button is re-enabled on every tick while the cooldown runs, and disabled
        // again when it ends.
        btnRevive.isEnabled = true;
        if (mData.cold_time <= 0)
        {
            Logger.Log(mData.cold_time.ToString());
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mLblBtnAttack.text = "攻擊";
            btnRevive.isEnabled = false;
        }
    }
    private string FormatTime(int time)
    {
        // Formats seconds as mm:ss, with the minutes wrapping at 60. For example, 75 gives
        // "01:15", and 3725 gives 62 minutes, which wraps to "02:05".
        int minute = (time / 60) % 60;
        int seconds = time % 60;
        string txt = string.Empty;
        if (minute < 10)
        {
            txt += "0";
        }
        txt += minute + ":";
        if (seconds < 10)
        {
            txt += "0";
        }
        txt += seconds;
        return txt;
    }
}
