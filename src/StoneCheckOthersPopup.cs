using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Popup showing another player's stones; Data and mUserLevel must be set through Show before Start
/// passes them to the controller.
/// </summary>
public class StoneCheckOthersPopup : StoneController
{
    // the data for others puniessence
    private List<StoneValue> Data;

    // the max level can open for user
    private int mUserLevel;
    /// <summary>
    /// 背景
    /// </summary>
    private UITexture mBackground;

    private GameObject mBottom;

    private UIButton mClose;
    /// <summary>
    /// Shared static field; each popup's Start overwrites it with its own controller.
    /// </summary>
    private static StoneCheckOthersInsertController mStoneCheckOthersInsertController = null;
    protected override void Start()
    {
        base.Start();
        mStoneCheckOthersInsertController = mInsert.GetComponent<StoneCheckOthersInsertController>();
        mStoneCheckOthersInsertController.StoneValue = Data;
        mStoneCheckOthersInsertController.userLevel = mUserLevel;

        mBackground = UnityHelper.Get<UITexture>(transform, "Insert/Center/Background");
        // The background only grows, on screens taller than 960.
        if (Config.RealHeight > 960)
        {
            mBackground.height = (int)Config.RealHeight;
        }
        mBackground.transform.localPosition = new Vector3(0, -42, 0);

        mBottom = UnityHelper.GetObject(transform, "Bottom");
        // Pins the bottom bar 27 below the screen height, with the whole popup shifted up by 600
        // in Show.
        mBottom.transform.localPosition = new Vector3(0, -Config.RealHeight - 27, 0);

        mClose = UnityHelper.GetButton(mBottom, "Close");
        EventDelegate.Add(mClose.onClick, OnClickClose);

    }
    private static StoneCheckOthersPopup mInstance;
    /// <summary>
    /// Only one popup exists at a time; a second call reuses it and replaces its data. If the popup
    /// has already started, the new data is also passed to its controller, which redraws its
    /// attributes. userId is not used.
    /// </summary>
    public static void Show(List<StoneValue> stoneValue,int userId,int userLevel)
    {
        if (mInstance == null)
        {
            GameObject instance = AssetManager.LoadAtModule("StoneCheckOthersPopup", "Stone");

            GameObject go = Instantiate(instance) as GameObject;

            PopupManager.AddPopup(go, true, false, null);
            go.transform.localPosition = new Vector3(0, 600, 0);
            BoxCollider collider = go.GetComponent<BoxCollider>();
            collider.center = new Vector3(0, -580, 0);
            mInstance = go.GetComponent<StoneCheckOthersPopup>();
        }
        mInstance.Data = stoneValue;
        mInstance.mUserLevel = userLevel;
        if (mStoneCheckOthersInsertController != null)
        {
            mStoneCheckOthersInsertController.StoneValue = stoneValue;
            mStoneCheckOthersInsertController.userLevel = userLevel;
            mStoneCheckOthersInsertController.InvalidNow();
        }
    }
    /// <summary>
    /// mInstance is cleared here only; closing through the button leaves a reference to the
    /// destroyed popup.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
            mInstance = null;
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
