/*
 * Shows a menu of actions for one friend. Data supplies an ArrayList whose elements each become a
 * button renderer in a grid, and Name sets a prompt naming the friend; both setters raise flags
 * that Update consumes. After the grid repositions, Layout resizes the form and places the title,
 * close button and prompt relative to the form height. Pressing a menu button forwards the chosen
 * action through eventHandler unless it is "Returns", then hides the canvas.
 */
using System;
using System.Collections;
using UnityEngine;

public class InterfloCanvas : MonoBehaviour
{
    public TypeEventHandler eventHandler;
    private UIAutoSize mAutoSize;
    private UIGrid mBtns;
    private UIAutoSize mCanvasAuto;
    private UIButton mCloseBtn;
    private UISprite mForm;
    private UILabel mInfoLabel;
    private UISprite mTitle;
    protected bool mInvalidData;
    protected bool mInvalidName;
    private object mData;
    private string mName;

    private void CommitData()
    {
        if (this.mData != null)
        {
            // Data is expected to be an ArrayList. Each element is handed unchanged to one button
            // renderer's Data.
            ArrayList mData = this.mData as ArrayList;
            GameObject original = AssetManager.LoadAtModule("ButtonItemRenderer", "ArmyGroup");
            for (int i = 0; i < mData.Count; i++)
            {
                GameObject obj3 = UnityEngine.Object.Instantiate(original) as GameObject;
                obj3.transform.parent = this.mBtns.transform;
                obj3.transform.localScale = Vector3.one;
                UIButtonItemRenderer component = obj3.GetComponent<UIButtonItemRenderer>();
                component.Data = mData[i];
                component.eventHandler = new TypeEventHandler(this.OnRenderHandler);
            }
            // Layout is hooked for this reposition and unhooks itself, so the form is sized only
            // after the buttons have their grid positions.
            this.mBtns.onReposition = new UIGrid.OnReposition(this.Layout);
            this.mBtns.repositionNow = true;
        }
    }

    [ContextMenu("Execute")]
    public void Layout()
    {
        this.mBtns.onReposition = null;
        this.mCanvasAuto.Resize();
        this.mAutoSize.Resize();
        // A form 300 high puts the title at y 121, and the close button and prompt at y 92.
        this.mTitle.transform.localPosition = new Vector3(this.mTitle.transform.localPosition.x, (this.mForm.height / 2f) - 29f, 0f);
        this.mCloseBtn.transform.localPosition = new Vector3(219f, (this.mForm.height / 2f) - 58f, 0f);
        this.mInfoLabel.transform.localPosition = new Vector3(this.mInfoLabel.transform.localPosition.x, (this.mForm.height / 2f) - 58f, 0f);
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        base.gameObject.SetActive(false);
    }

    private void OnRenderHandler(string type, object data)
    {
        if (type == "Click_manage_button")
        {
            string str = (string) data;
            if (str != "Returns")
            {
                this.eventHandler.Invoke(str, null);
            }
        }
        // Every renderer event, whatever its type, closes the canvas.
        this.OnClose();
    }

    private void Start()
    {
        this.mTitle = UnityHelper.GetSprite(base.transform, "Title");
        this.mForm = UnityHelper.GetSprite(base.transform, "Form");
        this.mAutoSize = this.mForm.GetComponent<UIAutoSize>();
        UISprite sprite = UnityHelper.GetSprite(this.mForm, "Canvas");
        this.mCanvasAuto = sprite.GetComponent<UIAutoSize>();
        this.mCloseBtn = UnityHelper.GetButton(this.mForm, "Close");
        this.mBtns = UnityHelper.Get<UIGrid>(this.mForm, "BtnList");
        this.mInfoLabel = UnityHelper.GetLabel(base.transform, "InfoLabel");
        EventDelegate.Add(this.mCloseBtn.onClick, new EventDelegate.Callback(this.OnClose));
    }

    private void Update()
    {
        if (this.mInvalidData)
        {
            this.mInvalidData = false;
            this.CommitData();
        }
        if (this.mInvalidName)
        {
            // Colour markup highlights the friend's name inside the prompt.
            this.mInfoLabel.text = "想和你的好友[00ffff]" + this.mName + "[-]做些什麼呢？";
        }
    }

    public object Data
    {
        set
        {
            this.mData = value;
            this.mInvalidData = true;
        }
    }

    public string Name
    {
        set
        {
            this.mName = value;
            this.mInvalidName = true;
        }
    }
}
