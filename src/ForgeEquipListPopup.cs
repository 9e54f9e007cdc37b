/*
 * Shows a scrolling list of equipment to choose from. Show builds the popup once and stores the
 * list and the close handler, and CommitData hands the list to the list control. Choosing a row
 * passes that row's data to the close handler and closes the popup. Back closes it without calling
 * the handler.
 */
using System;
using UnityEngine;

public class ForgeEquipListPopup : UIAutoCommitBehaviour
{
    private UIButton mBack;
    private UIPanel mListPanel;
    private UIListContent mListContent;
    private static ForgeEquipListPopup mInstance = null;
    protected EventHandler CloseHandler;
    /// <summary>
    /// List assigned by Show; CommitData feeds it to mListContent.
    /// </summary>
    private ListCollection mData;
    #region 初始化
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mListPanel = transform.Get<UIPanel>("ScrollPanel");
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipListItemRenderer", "ForgeEquip");
        mListContent.eventHandler = OnChooseForgeEquipEventHandler;
        mBack = transform.GetButton("Top/Back");


        // NGUI clip regions are (centre x, centre y, width, height). The height is the screen
        // height minus 261, and the centre is set to minus half of that so the top edge stays at y
        // 0. For example, with RealHeight 1136 the height is 875 and the centre y is -437.5.
        Vector4 clipRegion = mListPanel.baseClipRegion;

        clipRegion.w = Config.RealHeight - 120 - 105 - 36;

        clipRegion.y = -clipRegion.w / 2;

        mListPanel.baseClipRegion = clipRegion;
    }

    private void InitEvent()
    {
        EventDelegate.Add(mBack.onClick, OnClickBack);
    }
    #endregion

    #region 公有方法
    /// <summary>
    /// Creates the popup under parent when none is held and stores the data and handler. Every call
    /// ends with InvalidNow on the held instance.
    /// </summary>
    public static void Show(ListCollection data, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ForgeEquipListPopup", "ForgeEquip");
            GameObject obj = Instantiate(prefab) as GameObject;
            obj.name = "ForgeEquipListPopup";
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            mInstance = obj.GetComponent<ForgeEquipListPopup>();
            mInstance.mData = data;
            mInstance.CloseHandler = closeHandler;
        }
        mInstance.InvalidNow();
    }
    #endregion

    #region 保护方法
    /// <summary>
    /// A null list leaves the list control untouched.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mListContent.DataProvider = mData;
        }
    }
    #endregion

    #region 事件
    private void OnClickBack()
    {
        Close();
    }

    /// <summary>
    /// Clears the handler without calling it, so leaving through Back reports nothing.
    /// </summary>
    private void Close()
    {
        CloseHandler = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Only CHOOSE_FORGE_EQUIP events count. The chosen data goes to the handler before the popup
    /// is destroyed.
    /// </summary>
    private void OnChooseForgeEquipEventHandler(string type, object data)
    {
        if (type == ForgeEquipEventType.CHOOSE_FORGE_EQUIP)
        {
            if (CloseHandler != null)
            {
                CloseHandler(data);
            }
            Close();
        }
    }
    #endregion
}
