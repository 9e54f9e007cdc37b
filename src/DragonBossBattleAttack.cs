/*
 * Drives the dragon boss battle's action panel. The attack, auto-attack, revive and inspire
 * buttons each send a request through DragonBossBattleModel. The model's named result
 * notifications come back to the matching handlers, which update both the labels and the
 * DragonBossBattleVO held in mData. CommitData redraws everything from that VO. While cold_time is
 * positive, it also registers TimeHandler with UpdateManager to count down on the attack button.
 * Handlers and the countdown write into the shared VO directly, so later clicks read the updated
 * auto_attack and cold_time.
 */
using System;
using UnityEngine;

/// <summary>
/// 神龍攻擊
/// date:2016/8/9
/// name:DragonBossBattleAttack 
/// </summary>
public class DragonBossBattleAttack : UIScriptBehaviour
{
    private UIButton mBtnAttack;
    private UILabel mLblBtnAttack;
    private UIButton mBtnAuto;
    private UIButton mBtnRevive;
    private UILabel mLblReGold;
    private UIButton mBtnBuff;
    private UILabel mLblGold;
    private UILabel mLblBuff;    
    private UILabel mLblDanger;
    private UILabel mLblRank;
    private UILabel mLblAutoSelect;
    private UILabel mLblAutoNormal;

    /// <summary>
    /// Set in Start and nulled in OnDestroy; a non-null value tells OnDestroy that observers were
    /// registered and need removing.
    /// </summary>
    private DragonBossBattleModel mDragonBossBattleModel;
    /// <summary>
    /// Number of revives since the last CommitData; raises the revive cost shown after each revive.
    /// </summary>
    private int mReviveNum;
    protected override void Start()
    {
        // Each observer name here is repeated in the RemoveObserver calls in OnDestroy; the two
        // lists have to stay in step.
        mDragonBossBattleModel = ModelManager.GetModel<DragonBossBattleModel>();
        mDragonBossBattleModel.AddObserver("FamilyInspirProcResule", OnFamilyInspirProcResule);
        mDragonBossBattleModel.AddObserver("FamilyDragonDecColdResule", OnFamilyDragonDecColdResule);
        mDragonBossBattleModel.AddObserver("FamilyDragonAutoAttackResult", OnFamilyDragonAutoAttackResult);
        mDragonBossBattleModel.AddObserver("StopDragonAutoAttackResult", OnStopDragonAutoAttackResult);
        mBtnAttack = UnityHelper.GetButton(transform, "Button/BtnAttack");
        EventDelegate.Add(mBtnAttack.onClick, OnClickAttack);
        // The attack button's own label also shows the cooldown countdown while cold_time is
        // positive.
        mLblBtnAttack = mBtnAttack.GetComponentInChildren<UILabel>();

        mBtnAuto = UnityHelper.GetButton(transform, "Button/BtnAutoAttack");
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);

        mBtnRevive = UnityHelper.GetButton(transform, "Button/BtnRevive");
        EventDelegate.Add(mBtnRevive.onClick, OnClickRevive);
        mLblReGold = UnityHelper.GetLabel(mBtnRevive, "LabelGold");

        mBtnBuff = UnityHelper.GetButton(transform, "BuffBtn/BtnBuffG");
        EventDelegate.Add(mBtnBuff.onClick, OnClickBuff);        
        mLblGold = UnityHelper.GetLabel(transform, "BuffBtn/Gold/LabelGold");

        mLblBuff = UnityHelper.GetLabel(transform, "Label/LabelBuff");
        mLblDanger = UnityHelper.GetLabel(transform, "Label/LabelDangerDesc");
        mLblRank = UnityHelper.GetLabel(transform, "Label/LabelRank");

        mLblAutoSelect = UnityHelper.GetLabel(mBtnAuto, "LabelSelect");
        mLblAutoNormal = UnityHelper.GetLabel(mBtnAuto, "LabelNormal");
        base.Start();
    }
    private void OnDestroy()
    {
        // Skips cleanup when Start never ran, since then no observers were added.
        if(mDragonBossBattleModel!= null )
        {
            mDragonBossBattleModel.RemoveObserver("FamilyInspirProcResule", OnFamilyInspirProcResule);
            mDragonBossBattleModel.RemoveObserver("FamilyDragonDecColdResule", OnFamilyDragonDecColdResule);
            mDragonBossBattleModel.RemoveObserver("FamilyDragonAutoAttackResult", OnFamilyDragonAutoAttackResult);
            mDragonBossBattleModel.RemoveObserver("StopDragonAutoAttackResult", OnStopDragonAutoAttackResult);
            mDragonBossBattleModel = null;
            // Stops the countdown so TimeHandler no longer runs for this destroyed panel.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

        }
    }
    /// <summary>
    /// 自動攻擊開啟回包
    /// </summary>
    /// <param name="data"></param>
    private void OnFamilyDragonAutoAttackResult(object data)
    {
        // Only flips the flag and the two auto labels. OnClickAuto reads auto_attack to choose
        // start or stop on the next click.
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        bossBattle.auto_attack = 1;
        mLblAutoNormal.gameObject.SetActive(false);
        mLblAutoSelect.gameObject.SetActive(true);
    }
    /// <summary>
    /// 關閉自動執行回包
    /// </summary>
    /// <param name="data"></param>
    private void OnStopDragonAutoAttackResult(object data)
    {
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        bossBattle.auto_attack = 0;
        mLblAutoSelect.gameObject.SetActive(false);
        mLblAutoNormal.gameObject.SetActive(true);
    }
    /// <summary>
    /// 鼓舞 回包
    /// </summary>
    /// <param name="data"></param>
    private void OnFamilyInspirProcResule(object data)
    {
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;       
        // The boss config row is keyed by boss_id minus a fixed offset; its price field holds the
        // inspire cost tiers read below.
        XmlBoss bossgold = XmlModel.Get<XmlBoss>(bossBattle.boss_id - 15251);
        // Counted whether or not the server reports success, so the next tier cost is shown either
        // way.
        bossBattle.inspir_proc++;
        ASObject param = (ASObject)data;
        // Only a failure is reported to the player; success shows nothing extra.
        if((int)param["suc_flag"] == 1)
        {           
        }
        else
        {
            LabelAlert.Show("主人不給力啊，鼓舞未起效果", null);
        }
        mLblBuff.text = "傷害加成：" + bossBattle.ht_add + "%";
        mLblBuff.MakePixelPerfect();

        // price is split on '|' into tiers and each tier on ','; the third field of the chosen
        // tier becomes the shown cost.
        string[] tempgold = bossgold.price.Split('|');
        int goldnum = 0;
        // Uses tier inspir_proc while such a tier exists, else tier index 2. Example: with three
        // tiers and inspir_proc now 1, tier 1 is shown; once inspir_proc reaches 3, tier 2 is
        // used.
        if (tempgold.Length > bossBattle.inspir_proc)
        {
            goldnum = bossBattle.inspir_proc;
        }
        else
        {
            goldnum = 2;
        }

        string[] getgold = tempgold[goldnum].Split(',');
        mLblGold.text = getgold[2];      
        mLblGold.MakePixelPerfect();
    }
    /// <summary>
    /// 復活回包
    /// </summary>
    /// <param name="data"></param>
    private void OnFamilyDragonDecColdResule(object data)
    {
        // Incremented before the cost is worked out, so the first revive already adds 10.
        mReviveNum = mReviveNum + 1;
        // Ends the countdown; cold_time is zeroed next so OnClickAttack lets the next attack
        // through.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        bossBattle.cold_time = 0;
        mLblBtnAttack.text = "攻擊";
        mBtnRevive.isEnabled = false;
        // Next revive cost is reset_proc plus 10 per revive, capped at 50. Example: reset_proc 20
        // gives 30 after the first revive, 40 after the second, and 50 from the third on.
        int gold = bossBattle.reset_proc;
        gold = gold + 10 * mReviveNum;
        gold = gold > 50 ? 50 : gold;
        mLblReGold.text = gold.ToString();
        mLblReGold.MakePixelPerfect(); 
    }
    /// <summary>
    /// 攻擊按鈕
    /// </summary>
    private void OnClickAttack()
    {
        AudioManager.PlayButtonSound();
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        // An attack is requested only when no cooldown remains; otherwise the player is told to
        // wait.
        if (bossBattle.cold_time <= 0)
        {
            mDragonBossBattleModel.DoBeginFamilyDragonFightRequest();
        }
        else
        {
            LabelAlert.Show("主人您已陣亡，請等候復活時間", null);
        }
    }
    /// <summary>
    /// 自動攻擊
    /// </summary>
    private void OnClickAuto()
    {
        AudioManager.PlayButtonSound();        
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        // Toggles by the VO flag; the labels change only when the matching result handler runs.
        if(bossBattle.auto_attack == 1)
        {
            mDragonBossBattleModel.DoStopDragonAutoAttackRequest();
        }
        else
        {
            mDragonBossBattleModel.DoFamilyDragonAutoAttackRequest();
        }

    }
    /// <summary>
    /// 重生按钮事件
    /// </summary>
    private void OnClickRevive()
    {
        AudioManager.PlayButtonSound();
        mDragonBossBattleModel.DoFamilyDragonDecColdRequest();
    }
    /// <summary>
    /// 鼓舞按鈕
    /// </summary>
    private void OnClickBuff()
    {
        AudioManager.PlayButtonSound();
        ASObject param = new ASObject();
        param["proc_type"] = 2;
        // The result arrives in OnFamilyInspirProcResule, which advances the cost tier.
        mDragonBossBattleModel.DoFamilyInspirProcRequest(param);        
    }
    /// <summary>
    /// 處理數據
    /// </summary>
    protected override void CommitData()
    {
        base.CommitData();
        // Nothing is redrawn when no data is set.
        if (mData != null)
        {
            DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
            // Resets the revive count and any running countdown so a new VO starts clean and
            // TimeHandler is not registered twice.
            mReviveNum = 0;
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

            mLblBuff.text = "傷害加成：" + bossBattle.ht_add + "%";
            mLblBuff.MakePixelPerfect();
            // This player's damage as a percentage of boss HP, rounded to two decimals and made
            // non-negative. Example: 1234 damage on 50000 HP gives 2.468, shown as 2.47.
            decimal mBoss = System.Math.Abs((System.Math.Round((decimal)bossBattle.self_hurt[1] * new decimal(100) / (decimal)bossBattle.max_boss_hp, 2)));
            // Nonzero damage that rounds to 0.00 is shown as 0.01, so it never reads as zero.
            // Example: 3 damage on 100000 HP gives 0.003, shown as 0.01.
            string strBoss = mBoss.ToString("0.00") == "0.00" && bossBattle.self_hurt[1] != 0 ? "0.01" : mBoss.ToString("0.00");
            // self_hurt is read as [0] attack count, [1] damage and [2] rank, matching the three
            // labels.
            mLblDanger.text = "已攻擊" + bossBattle.self_hurt[0] + "次,共造成傷害" + bossBattle.self_hurt[1] + "(" + strBoss + "%)";
            mLblDanger.MakePixelPerfect();
            mLblRank.text = "傷害排名：" + bossBattle.self_hurt[2];
            mLblRank.MakePixelPerfect();

            mLblGold.text = bossBattle.consume.ToString();          
            mLblGold.MakePixelPerfect();

            // A positive cold_time starts the countdown; the revive button is enabled on the first
            // tick, not here.
            if(bossBattle.cold_time > 0)
            {
                mLblBtnAttack.text = FormatTime(bossBattle.cold_time);
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
            }
            else
            {
                mLblBtnAttack.text = "攻擊";
                mBtnRevive.isEnabled = false;
            }
            // Both auto labels are hidden first so that exactly one is visible afterwards.
            mLblAutoSelect.gameObject.SetActive(false);
            mLblAutoNormal.gameObject.SetActive(false);
            if (bossBattle.auto_attack == 1)
            {           
                mLblAutoSelect.gameObject.SetActive(true);
            }
            else
            {
                mLblAutoNormal.gameObject.SetActive(true);
            }
            // Shows the base revive cost; OnFamilyDragonDecColdResule adds the per-revive
            // increase.
            mLblReGold.text = bossBattle.reset_proc.ToString();
            mLblReGold.MakePixelPerfect();
        }
    }
    /// <summary>
    /// 倒數時間
    /// </summary>
    private void TimeHandler()
    {
        DragonBossBattleVO bossBattle = (DragonBossBattleVO)mData;
        // One unit off per tick; the label shows the new value before the end check.
        bossBattle.cold_time--;
        mLblBtnAttack.text = FormatTime(bossBattle.cold_time);
        // Revive is enabled only while a countdown is running.
        mBtnRevive.isEnabled = true;
        // At zero or below, the handler unregisters itself and restores the attack text, so a
        // negative time is never left on screen.
        if (bossBattle.cold_time <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mLblBtnAttack.text = "攻擊";
            mBtnRevive.isEnabled = false;
        }
    }  
    /// <summary>
    /// 轉換時間格式
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private string FormatTime(int time)
    {
        // Minutes wrap at 60 and hours are dropped. Example: 125 gives 02:05, and 3725 (62 minutes
        // 5 seconds) also gives 02:05.
        int m = (time / 60) % 60;
        int s = time % 60;
        string strTime = string.Empty;
        // Each part is padded with a leading zero when below 10.
        if (m < 10)
        {
            strTime = strTime + "0";
        }
        strTime = strTime + m + ":";
        if (s < 10)
        {
            strTime = strTime + "0";
        }
        strTime = strTime + s;
        return strTime;
    }
}
