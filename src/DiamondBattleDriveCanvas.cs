/*
 * Shows the previous period's top three players as three renderers, plus a claim button that
 * reports ClickDrive through onTrigger. CommitData places the renderers, gives each the driver
 * with the matching rank, and staggers their pop-in before the button scales in.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DiamondBattleDriveCanvas : UIScriptBehaviour
{
    UIButton mBtnDrive = null;
    UILabel mLblDesc = null;

    /// <summary>
    /// Slot i holds rank i + 1: rank 1 is centred at (0, 450), and ranks 2 and 3 sit at (-185, 150)
    /// and (185, 150).
    /// </summary>
    int[] Xpos = new int[] { 0, -185, 185 };
    int[] Ypos = new int[] { 450, 150, 150 };

    List<DiamondBattleDriveItemRenderer> mItemRender = null;
    protected override void Start()
    {
        mBtnDrive = UnityHelper.GetButton(transform, "BtnDrive");
        EventDelegate.Add(mBtnDrive.onClick, OnClickDrive);
        Transform trans = UnityHelper.Get<Transform>(transform, "Panel");
        // When the real height is 960 or less, the panel is drawn at 80% scale.
        if (Config.RealHeight < 961)
        {
            trans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else {
            trans.localScale = Vector3.one; 
        }
        mItemRender = new List<DiamondBattleDriveItemRenderer>();
        GameObject go = AssetManager.LoadAtModule("DiamondBattleDriveItemRenderer", "Diamondbattle");
        for (int i = 0; i < 3; i++)
        {
            GameObject m_go = UnityEngine.Object.Instantiate(go) as GameObject;
            m_go.transform.parent = trans;
            m_go.transform.localScale = Vector3.one;
            DiamondBattleDriveItemRenderer m_render = m_go.GetComponent<DiamondBattleDriveItemRenderer>();
            mItemRender.Add(m_render);
        }

        mLblDesc = UnityHelper.GetLabel(mBtnDrive, "LabelDesc");
        mLblDesc.text = "上期紅鑽爭奪排名前3位!";
        mLblDesc.MakePixelPerfect();

        base.Start();
    }

    void OnClickDrive()
    {
        onTrigger("ClickDrive", null);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            DiamondBattleInfoValue dVal = (DiamondBattleInfoValue)mData;
            for (int i = 0; i < mItemRender.Count; i++)
            {
                mItemRender[i].transform.localPosition=new Vector3(Xpos[i],Ypos[i]);
                for (int j = 0; j < dVal.driver_list.Count; j++)
                {
                    if (dVal.driver_list[j].rank == i + 1)
                    {
                        // The model ranks drivers by list order, so j equals rank - 1 and the
                        // delays come out as 0.3, 0.6 and 0.9 seconds.
                        dVal.driver_list[j].delay = 0.3f * (j+1);
                        mItemRender[i].Data = dVal.driver_list[j];
                    }
                }
            }
            // The button stays at zero scale for 1.5 seconds, after the staggered renderers, then
            // grows to full size over 0.3 seconds.
            mBtnDrive.transform.localScale = Vector3.zero;
            UIDelayCall.Begin(mBtnDrive.gameObject, 1.5f, () => {
                TweenScale.Begin(mBtnDrive.gameObject, 0.3f, Vector3.one);
            });
        }
    }
}
