/*
 * Shows one line of guide dialogue: a hero portrait on the left or right, a speech bubble that
 * pops open, and optionally a dark overlay and a short portrait shake. Show stores the line and
 * calls InvalidNow; CommitData hides the name and text, grows the bubble from zero, and reveals
 * them only when the scale tween finishes. Each side has its own portrait, name label and
 * GuideShaker, while the bubble and description label are shared.
 */
using UnityEngine;

public class GuideTalker : UIAutoCommitBehaviour
{
    public enum Type
    {
        Left,
        Right
    }

    private UISprite mBackground;
    private UISprite mOverlay;
    private UITexture mLeftBody;
    private UITexture mRightBody;
    private UILabel mLeftName;
    private UILabel mRightName;
    private UILabel mDescription;
    private GuideShaker mLeftShaker;
    private GuideShaker mRightShaker;
    private Type mType;
    private string mBody;
    private string mName;
    private string mDesc;
    private bool mShake;
    private bool mDark;

    protected override void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mOverlay = UnityHelper.GetSprite(transform, "Overlay");
        mLeftBody = UnityHelper.Get<UITexture>(transform, "LeftBody");
        mRightBody = UnityHelper.Get<UITexture>(transform, "RightBody");
        mLeftName = UnityHelper.GetLabel(transform, "LeftName");
        mRightName = UnityHelper.GetLabel(transform, "RightName");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mLeftShaker = mLeftBody.GetComponent<GuideShaker>();
        mRightShaker = mRightBody.GetComponent<GuideShaker>();
        base.Start();
    }

    protected override void CommitData()
    {
        mLeftName.gameObject.SetActive(false);
        mRightName.gameObject.SetActive(false);
        mDescription.gameObject.SetActive(false);
        mOverlay.gameObject.SetActive(mDark);
        // Any tween left on the bubble from an earlier line is removed at once, so its pending
        // finish callback cannot fire into the new line and TweenScale.Begin starts from a fresh
        // component.
        TweenScale tweenScale = mBackground.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            DestroyImmediate(tweenScale);
        }
        if (mType == Type.Left)
        {
            mLeftBody.gameObject.SetActive(true);
            mRightBody.gameObject.SetActive(false);
            // The bubble starts at zero scale and grows to full size in 0.15 seconds with
            // ease-out.
            mBackground.transform.localScale = Vector3.zero;
            mBackground.transform.localPosition = new Vector3(-235.0f, 130.0f, 0.0f);
            string path = AssetURI.GetHeroPath(mBody);
            mLeftBody.mainTexture = AssetManager.Load<Texture>(path);
            mLeftName.text = mName;
            mDescription.text = ColorConfig.FormatText(mDesc, ColorConfig.MiniumString);
            tweenScale = TweenScale.Begin(mBackground.gameObject, 0.15f, Vector3.one);
            tweenScale.method = UITweener.Method.EaseOut;
            // One-shot callback: once the bubble is full size, the left name and the description
            // appear.
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                mBackground.gameObject.SetActive(false);
                mBackground.gameObject.SetActive(true);
                mLeftName.gameObject.SetActive(true);
                mDescription.gameObject.SetActive(true);
            }, true);
            if (mShake == true)
            {
                // The shake lasts as long as the bubble's grow tween, 0.15 seconds.
                mLeftShaker.Shake(0.0f, 0.15f);
            }
        }
        else
        {
            mRightBody.gameObject.SetActive(true);
            mLeftBody.gameObject.SetActive(false);
            mBackground.transform.localScale = Vector3.zero;
            mBackground.transform.localPosition = new Vector3(235.0f, 130.0f, 0.0f);
            string path = AssetURI.GetHeroPath(mBody);
            mRightBody.mainTexture = AssetManager.Load<Texture>(path);
            mRightName.text = mName;
            mDescription.text = ColorConfig.FormatText(mDesc, ColorConfig.MiniumString);
            // The right-hand bubble uses the mirrored position and ends at x scale -1, so the
            // bubble graphic is flipped horizontally.
            tweenScale = TweenScale.Begin(mBackground.gameObject, 0.15f, new Vector3(-1.0f, 1.0f, 1.0f));
            tweenScale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                mBackground.gameObject.SetActive(false);
                mBackground.gameObject.SetActive(true);
                mRightName.gameObject.SetActive(true);
                mDescription.gameObject.SetActive(true);
            }, true);
            if (mShake == true)
            {
                mRightShaker.Shake(0.0f, 0.15f);
            }
        }
    }

    public void Show(string body, string name, string desc, Type type, bool shake, bool dark)
    {
        // Show reactivates a hidden talker, so it can be called straight after Hide.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        mBody = body;
        mName = name;
        mDesc = desc;
        mType = type;
        mShake = shake;
        mDark = dark;
        InvalidNow();
    }

    public void Hide()
    {
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }
    }
}
