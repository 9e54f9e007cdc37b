/*
 * Hosts the smelt and recast tabs and plays the two-stage sprite effect that follows a confirmed
 * smelt or recast. It listens on the shared DragonModel. A smelt result carries its reward list in
 * the notification, while a confirmed recast leaves its rewards in DragonModel.Rewards. OnEffect
 * hides both panels' controls and starts the first animation, and a timer starts the second one
 * 0.2 seconds later. OnEffectFinish2 then tears the effect down and, according to mType, shows the
 * matching reward popup and restores the panel that ran.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DragonController : Controller
{
    private UIToggle mTabRecast;
    private UIToggle mTabSmelt;
    private DragonRecastController mDragonRecast;
    private DragonSmeltController mDragonSmelt;
    private Transform mBoxPanel;
    private UIWidget mBox;

    private Transform mDragonEffect;
    private UISpriteAnimation mEffect;

    private UISpriteAnimation mEffect2;

    /// <summary>
    /// Tells OnEffectFinish2 which result the running effect belongs to: 1 for smelt, 2 for recast.
    /// </summary>
    private int mType;
    /// <summary>
    /// Reward list from the last smelt notification, kept until the effect ends and cast back to
    /// List&lt;ResourceValue&gt; only when mType is 1.
    /// </summary>
    private System.Object mData;

    private DragonModel mDragonModel;

    private UIButton mBtnForge;

    protected override void Start()
    {
        mDragonModel = ModelManager.GetModel<DragonModel>();

        mDragonModel.AddObserver("StartSmeltResult", OnStartSmeltResult);
        mDragonModel.AddObserver("IsStartRecastResult", OnIsStartRecastResult);

        UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is never shorter than 960: a real height of 800 gives 960, and 1136 gives
        // 1136. It is then moved down by half the real height.
        bg.height = System.Math.Max((int)Config.RealHeight, 960);

        bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        Transform border = UnityHelper.Get<Transform>(transform, "Border");
        Transform tab = UnityHelper.Get<Transform>(border, "Tab");
        mTabRecast = UnityHelper.Get<UIToggle>(tab, "TabRecast");
        mTabSmelt = UnityHelper.Get<UIToggle>(tab, "TabSmelt");
        GameObject backup = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject bak_go = Instantiate(backup) as GameObject;
        bak_go.transform.parent = border.gameObject.transform;
        bak_go.transform.localPosition = new Vector3(0f, -20f, 0f);
        bak_go.transform.localScale = Vector3.one;

        mDragonRecast = UnityHelper.Get<DragonRecastController>(transform, "DragonRecast");
        mDragonSmelt = UnityHelper.Get<DragonSmeltController>(transform, "DragonSmelt");

        mDragonEffect = UnityHelper.Get<Transform>(transform, "DragonEffect");
        mDragonEffect.gameObject.SetActive(false);
        mEffect = UnityHelper.Get<UISpriteAnimation>(mDragonEffect, "EffectPnl/Effect");
        mEffect2 = UnityHelper.Get<UISpriteAnimation>(mDragonEffect, "EffectPnl2/Effect2");
        mEffect2.gameObject.SetActive(false);

        // Both handlers are registered before the smelt tab is switched on below, so that switch
        // raises OnSmelt and the recast panel starts hidden.
        EventDelegate.Add(mTabRecast.onChange, OnRecast);
        EventDelegate.Add(mTabSmelt.onChange, OnSmelt);


        mBoxPanel = UnityHelper.Get<Transform>(transform, "BoxPanel");
        mBoxPanel.gameObject.SetActive(false);
        mBox = UnityHelper.Get<UIWidget>(mBoxPanel, "Sprite");
        // The box panel's sprite spans the full screen height, and the panel is shown only while
        // an effect plays.
        mBox.height = (int)Config.RealHeight;
        mTabSmelt.value = true;

        //打造按钮
        mBtnForge = UnityHelper.GetButton(this.transform, "Border/BtnForge");
        EventDelegate.Add(mBtnForge.onClick, OnClickForgeEquip);

        XmlOpenConditions forgeEquipXml = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        // With no ForgeEquip condition the button always gets the normal sprite. Otherwise it
        // shows the disabled sprite while the user level is under open_point. This is decided once
        // here, and the click handler repeats the test.
        if (forgeEquipXml != null && GlobalModel.GetUser().level < forgeEquipXml.open_point)
        {
            mBtnForge.normalSprite = "forge_btn_disable";
        }
        else
        {
            mBtnForge.normalSprite = "forge_btn";
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        if(mDragonModel != null)
        {
            mDragonModel.RemoveObserver("StartSmeltResult", OnStartSmeltResult);
            mDragonModel.RemoveObserver("IsStartRecastResult", OnIsStartRecastResult);
            // Removing all three timer callbacks keeps a pending effect step from running after
            // this controller is gone.
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish2);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffect2);
            mDragonModel = null;
        }

        base.OnDestroy();
    }

    private void OnIsStartRecastResult(object data)
    {
        // A recast confirmation carries no payload; its rewards are read from DragonModel.Rewards
        // when the effect ends.
        mType = 2;
        OnEffect();
    }

    private void OnStartSmeltResult(System.Object data)
    {
        mType = 1;
        mData = data;
        OnEffect();
    }

    private void OnEffect()
    {
        mDragonEffect.gameObject.SetActive(true);
        mDragonSmelt.SetVistable(false);
        mDragonRecast.SetVistable(false);
        mBoxPanel.gameObject.SetActive(true);
        mEffect.Play();
        // The first timer lasts framesPerSecond times 0.07 seconds, so 20 fps gives 1.4 s.
        float delay = mEffect.framesPerSecond * 0.07f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, delay);
        // The second effect starts 0.2 s after the first, whatever the length of the first.
        UpdateManager.GetInstance().AddTimerHandler(OnEffect2, 0.2f);
    }

    private void OnEffect2()
    {
        // Unregisters itself on its first call, so the second effect is started once.
        UpdateManager.GetInstance().RemoveTimerHandler(OnEffect2);
        mEffect2.gameObject.SetActive(true);
        mEffect2.Play();
        // Same rule with a factor of 0.1: 20 fps gives 2 s before OnEffectFinish2 runs.
        float delay = mEffect2.framesPerSecond * 0.1f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish2, delay);
    }

    private void OnEffectFinish2()
    {
        // Teardown happens only while the second animation is still playing. The overlay, box
        // panel and second effect are then hidden and this timer is removed.
        if(mEffect2.isPlaying)
        {
            mDragonEffect.gameObject.SetActive(false);
            mEffect2.ResetToBeginning();
            mEffect2.gameObject.SetActive(false);
            mBoxPanel.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish2);

            if(mType == 1)
            {
                List<ResourceValue> rewards = (List<ResourceValue>)mData;
                RewardPopup.Show(rewards);
                mDragonSmelt.SetVistable(true);
                mDragonSmelt.OnStartSmeltResult();
            }
            if (mType == 2)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                // Each model reward is converted with ToValueByBID for the popup, including the
                // recast item that the model appends last.
                for (int i = 0; i < mDragonModel.Rewards.Count; i++)
                {
                    list.Add(mDragonModel.Rewards[i].ToValueByBID());
                }
                DragonRewardPopupController.Show(list, "[ffd800]重鑄完成！成功回收如下資源：", false);
                mDragonRecast.SetVistable(true);
                // Gives the recast panel back its controls and lets it clear its material and
                // cost.
                mDragonRecast.OnIsStartRecastResult();
            }
        }
    }

    private void OnEffectFinish()
    {
        // Only resets and pauses the first animation; hiding the overlay is left to
        // OnEffectFinish2.
        if(mEffect.isPlaying)
        {
            mEffect.ResetToBeginning();
            mEffect.Pause();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    private void OnRecast()
    {
        // onChange is raised for both tabs when the selection moves, so only the tab now switched
        // on acts.
        if(mTabRecast.value)
        {
            mDragonSmelt.Clean();
            mDragonRecast.gameObject.SetActive(true);
            mDragonSmelt.gameObject.SetActive(false);
        }
    }

    private void OnSmelt()
    {
        if(mTabSmelt.value)
        {
            mDragonRecast.Clean();
            mDragonRecast.gameObject.SetActive(false);
            mDragonSmelt.gameObject.SetActive(true);
        }
    }

    private void OnClickForgeEquip()
    {
        XmlOpenConditions forgeEquipXml = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        // Same level gate as in Start. Below open_point, the alert shows the condition's name
        // followed by its point_out text, and the module is not opened.
        if (forgeEquipXml != null && GlobalModel.GetUser().level < forgeEquipXml.open_point)
        {
            LabelAlert.Show(forgeEquipXml.name + forgeEquipXml.point_out);
            return;
        }

        ModuleManager.Show("ForgeEquip");
    }
}
