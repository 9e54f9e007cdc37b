/*
 * Shows a message box with a title, text and up to two buttons. Show loads the prefab, registers
 * it with PopupManager, stacks its panel depth by the number of open alerts, copies text, title,
 * flags and handler in, and calls CommitData, which fills the labels, shows buttons by flag bits
 * and runs Layout. A click on either button goes through Close, which reports YES or NO to the
 * handler and destroys the object.
 */
using UnityEngine;
using System;

public delegate void CloseEventHandler( uint detail );

public class Alert : DisableBehaviour
{
    /// <summary>
    /// Bit flags combined in the flags argument of Show: YES and NO pick the buttons CommitData
    /// shows, and NONMODAL skips the blocking collider.
    /// </summary>
    public const uint YES = 0x01;
    public const uint NO = 0x02;
    public const uint NONMODAL = 0x8000;
    /// <summary>
    /// A single confirm button.
    /// </summary>
    public const uint LEFT = YES;

    public enum BUTTON_FLAG
    {
        YES = 0x01
    }

    public class ALERT_TYPE
    {
        public const uint BTN_YES_NO = YES | NO;
    }

    /// <summary>
    /// Details a close handler receives.
    /// </summary>
    public enum Selection
    {
        OK = 0x01
    }

    public GameObject yesButton;
    public GameObject noButton;
    public GameObject closeButton;
    public UIGrid buttonGrid;
    public UISprite uiBackground;
    public UILabel uiTitle;
    public UILabel uiText;
    public UILabel uiYesLabel;
    public UILabel uiNoLabel;

    private CloseEventHandler mCloseHandler;

    private string mTitle;
    private string mText;
    private uint mFlags = YES;
    private string mLabelYes = "確定";
    private string mLabelNo = "取消";

    /// <summary>
    /// Shared by all alerts: it rises in Start and falls in Close, so it counts alerts that have
    /// started and not yet closed.
    /// </summary>
    private static int mCount = 0;

    protected override void Start()
    {
        ++mCount;

        base.Start();
    }

    public uint Flags
    {
        set { mFlags = value; }
    }

    public string Title
    {
        set { mTitle = value; }
    }

    public string Text
    {
        set { mText = value; }
    }

    public string LabelYes
    {
        set { uiYesLabel.text = value; }
    }

    public string LabelNo
    {
        set { uiNoLabel.text = value; }
    }

    public CloseEventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    public static Alert Show( string text = "", string title = "", uint flags = YES,
        Transform parent = null, CloseEventHandler closeHandler = null )
    {
        GameObject res = AssetManager.LoadAtCommon( "Alert" );
        if( res == null )
            return null;
        GameObject instance = GameObject.Instantiate( res ) as GameObject;

        PopupManager.AddPopup( instance, true, true, parent );
        UIPanel panel = instance.GetComponent<UIPanel>();
        // With two alerts already open, the new panel gets depth 890 and draws above them.
        panel.depth = 888 + mCount;

        Alert alert = instance.GetComponent<Alert>();
        alert.CloseHandler = closeHandler;
        alert.Text = text;
        alert.Title = title;
        alert.Flags = flags;
        alert.CommitData();

        // Unless NONMODAL is set, a 640 by 1280 BoxCollider is added so that NGUI clicks land on
        // the alert rather than on what lies behind it.
        if( ( flags & NONMODAL ) == 0 )
        {
            BoxCollider box = instance.AddComponent<BoxCollider>();
            box.size = new Vector3( 640, 1280, 0 );
        }

        return alert;
    }

    /// <summary>
    /// The handler runs before Destroy, and Unity defers Destroy to the end of the frame, so the
    /// handler can still read this alert.
    /// </summary>
    private void Close( uint detail )
    {
        if( mCloseHandler != null )
            mCloseHandler( detail );

        GameObject.Destroy( gameObject );

        --mCount;
    }

    public void OnClickYes()
    {
        Close( YES );
    }

    public void OnClickNo()
    {
        Close( NO );
    }

    public void CommitData()
    {
        uiText.text = mText;
        uiTitle.text = mTitle;
        uiYesLabel.text = mLabelYes;
        uiNoLabel.text = mLabelNo;

        yesButton.SetActive( ( mFlags & YES ) != 0 );
        noButton.SetActive( ( mFlags & NO ) != 0 );

        Layout();
    }

    public void Layout()
    {
        uiText.MakePixelPerfect();
        buttonGrid.Reposition();

        // Positions follow the text height after MakePixelPerfect has resized it: for a height of
        // 100, the grid sits at y -102, the title at y 67 and the close button at (250, 77).
        buttonGrid.transform.localPosition = new Vector3( 0, -uiText.height / 2f - 52, 0 );
        uiTitle.transform.localPosition = new Vector3( 0, uiText.height / 2f + 17, 0 );
        closeButton.transform.localPosition = new Vector3( 250, uiText.height / 2f + 27, 0 );
    }
}
