/*
 * Spawns a floating text, animates it and destroys it when the animation ends. show instantiates
 * the prefab under the given parent or the first UIRoot, sets the panel depth and text properties,
 * and then invalidates either at once or after a stagger. CommitData sets up the label and starts
 * the tween that the type string selects, and each tween chain ends in Close.
 */
using UnityEngine;

public class FloatText : UIAutoCommitBehaviour
{

    private UILabel mLblText;        //顯示文字
    private string mText;          //文字
    private string mColor;         //文字顏色
    private Vector3 mBegin;         //文字起始位置
    private Vector3 mAfter;        //文字結束位置    
    private int mFontSize;
    /// <summary>
    /// Counts texts shown and not yet closed across all instances; it drives both the panel depth
    /// and the stagger delay.
    /// </summary>
    private static int mCount = 0;
    public static string NORMAL = "normal";
    public static string SCALE = "scale";
    private string mType;
    private static FloatText mInstance;
    /// <summary>
    /// Static, so every instance reads the duration from the most recent show call when its tween
    /// starts.
    /// </summary>
    private static float mDuration;

    protected override void Start()
    {
        mLblText = UnityHelper.GetLabel( transform, "Label" );
        mLblText.text = string.Empty;

        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();

        mLblText.fontSize = mFontSize;
        mLblText.text = mColor + mText;
        mLblText.MakePixelPerfect();
        mLblText.transform.localPosition = mBegin;

        // A type other than NORMAL or SCALE starts no tween, and nothing here then closes the
        // text.
        if( mType == NORMAL )
        {
            StartTween();
        }
        if( mType == SCALE )
        {
            StartScaleTween();
        }
    }

    public void StartTween()
    {
        TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
        tween.from = 0;
        tween.to = 1f;
        tween.duration = mDuration;
        // This handler is one-shot, so it is removed after the fade-in. It then plays the fade out
        // after a 1 second delay and registers Close for when the reversed tween finishes.
        EventDelegate.Add( tween.onFinished, delegate ()
            {
                tween.delay = 1f;
                tween.PlayReverse();
                EventDelegate.Add( tween.onFinished, delegate ()
                {
                    Close();
                } );
            }, true );

        // The label reaches After in half the fade-in time, which is 0.3 seconds for the default
        // 0.6.
        TweenPosition tp = TweenPosition.Begin( mLblText.transform.gameObject, tween.duration / 2, mAfter );
        tp.method = UITweener.Method.EaseIn;
    }

    public void StartScaleTween()
    {
        transform.localScale = new Vector3( 0.9f, 0.9f, 0.9f );
        // The text pops from 0.9 to 1.2 in 0.1 seconds and back to 1 in another 0.1. One second
        // after the start it fades out over 0.3 seconds and closes.
        TweenScale ts1 = TweenScale.Begin( gameObject, 0.1f, new Vector3( 1.2f, 1.2f, 1.2f ) );
        EventDelegate.Add( ts1.onFinished, delegate ()
        {
            TweenScale.Begin( gameObject, 0.1f, Vector3.one );
        } );
        UIDelayCall.Begin( gameObject, 1, OnCreatTweenAlpa );
    }

    private void OnCreatTweenAlpa()
    {
        TweenAlpha tween = TweenAlpha.Begin( gameObject, 0.3f, 0f );
        EventDelegate.Add( tween.onFinished, delegate ()
        {
            Close();
        } );
    }

    public static void show( string str, int fontSize = 40, string color = "[ffffff]", int beginX = 0, int beginY = 0, int afterX = 0, int afterY = 100, float duration = 0.6f, int depth = 888, bool IsCorss = false, string type = "normal", Transform parent = null )
    {
        mDuration = duration;
        ++mCount;
        GameObject res = AssetManager.LoadAtControls( "FloatText" );
        GameObject instance = GameObject.Instantiate( res ) as GameObject;

        if( parent == null )
            instance.transform.parent = UIRoot.list[0].transform;
        else
            instance.transform.parent = parent;

        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        instance.transform.localScale = Vector3.one;


        UIPanel panel = instance.GetComponent<UIPanel>();
        panel.depth = depth + mCount;

        mInstance = instance.GetComponent<FloatText>();
        mInstance.Text = str;
        mInstance.FontSize = fontSize;
        mInstance.Color = color;
        mInstance.Begin = new Vector3( beginX, beginY );
        mInstance.After = new Vector3( afterX, afterY );
        mInstance.mType = type;

        if( !IsCorss )
            UpdateManager.GetInstance().DelayCall( mInstance.InvalidNow, ( mCount - 1 ) * 0.5f );
        else
            mInstance.InvalidNow();
    }

    public string Text
    {
        get { return mText; }
        set { mText = value; }
    }

    public int FontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public string Color
    {
        set { mColor = value; }
    }

    public Vector3 Begin
    {
        get { return mBegin; }
        set { mBegin = value; }
    }

    public Vector3 After
    {
        get { return mAfter; }
        set { mAfter = value; }
    }

    public void Close()
    {
        GameObject.Destroy( gameObject );
        --mCount;
    }
}
