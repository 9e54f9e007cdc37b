/*
 * Builds a half-transparent layer with one clear rectangular hole and animates a focus ring onto
 * that hole. Callers pass a Rect or a Transform to Show; the Transform overloads measure the
 * widget bounds and convert its position into the overlay parent's space, and every overload ends
 * by storing a centre-based rect and calling InvalidNow. CommitData then lays out four blocking
 * widgets around the hole and repaints a per-pixel alpha mask the size of the source texture,
 * which reaches the masking shader through _AlphaTex.
 */
using UnityEngine;

public class GuideOverlay : UIAutoCommitBehaviour
{
    private UIWidget mTop;
    private UIWidget mBottom;
    private UIWidget mLeft;
    private UIWidget mRight;
    private UITexture mTexture;
    private Texture2D mMaskTexture2D;
    private UISprite mHalo;
    private UISprite mFocus;
    private int mTextureWidth;
    private int mTextureHeight;
    private Vector2 mTextureScale;
    private Color mSourceColor;
    private Color mMaskColor;
    private Rect mData;

    protected override void Start()
    {
        mTop = UnityHelper.Get<UIWidget>(transform, "Top");
        mBottom = UnityHelper.Get<UIWidget>(transform, "Bottom");
        mLeft = UnityHelper.Get<UIWidget>(transform, "Left");
        mRight = UnityHelper.Get<UIWidget>(transform, "Right");
        mTexture = UnityHelper.Get<UITexture>(transform, "Texture");
        mHalo = UnityHelper.GetSprite(transform, "Halo");
        mFocus = UnityHelper.GetSprite(transform, "Focus");
        mTextureWidth = mTexture.mainTexture.width;
        mTextureHeight = mTexture.mainTexture.height;
        mMaskTexture2D = new Texture2D(mTextureWidth, mTextureHeight, TextureFormat.RGBA32, false);
        mSourceColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        mMaskColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        mTextureScale = new Vector2();
        // Texture pixels per UI unit, used by CommitMask to map rect coordinates onto mask pixels.
        mTextureScale.x = mTextureWidth / Config.RealWidth;
        mTextureScale.y = mTextureHeight / Config.RealHeight;
        mTexture.material = new Material(Shader.Find("Unlit/Transparent Colored With Mask"));
        mTexture.material.SetTexture("_AlphaTex", mMaskTexture2D);
        // The extra 4 units make the layer slightly larger than the screen in each direction.
        mTexture.width = (int)Config.RealWidth + 4;
        mTexture.height = (int)Config.RealHeight + 4;
        mTexture.alpha = 0.0f;
        base.Start();
    }

    protected override void CommitData()
    {
        CommitCollider();
        CommitMask();
    }

    private void CommitMask()
    {
        // mData.x and y are the hole's centre with the origin at screen centre; subtracting half
        // the size and adding half the screen moves to a bottom-left origin. With a 480-pixel
        // texture on a 960-wide screen (scale 0.5), x 0 and width 100 give x1 = 0.5 * (0 - 50 +
        // 480) = 215 and x2 = 265.
        float x1 = mTextureScale.x * (mData.x - mData.width / 2 + Config.RealWidth / 2);
        float y1 = mTextureScale.y * (mData.y - mData.height / 2 + Config.RealHeight / 2);
        float x2 = x1 + mData.width * mTextureScale.x;
        float y2 = y1 + mData.height * mTextureScale.y;      
        for (int x = 0; x < mTextureWidth; ++x)
        {
            for (int y = 0; y < mTextureHeight; ++y)
            {
                // Pixels inside the hole get zero alpha, all others get half alpha, and every
                // pixel is rewritten on each commit.
                if (x >= x1 && x < x2 && y >= y1 && y < y2)
                {
                    mMaskTexture2D.SetPixel(x, y, mMaskColor);
                }
                else
                {
                    mMaskTexture2D.SetPixel(x, y, mSourceColor);
                }
            }
        }
        mMaskTexture2D.Apply(false);
    }

    private void CommitCollider()
    {
        // A zero width or height means no target: blockers, halo and focus are all switched off.
        if (mData.width == 0.0f || mData.height == 0.0f)
        {
            mTop.gameObject.SetActive(false);
            mBottom.gameObject.SetActive(false);
            mLeft.gameObject.SetActive(false);
            mRight.gameObject.SetActive(false);
            mHalo.gameObject.SetActive(false);
            mFocus.gameObject.SetActive(false);
        }
        else
        {
            mTop.gameObject.SetActive(true);
            mBottom.gameObject.SetActive(true);
            mLeft.gameObject.SetActive(true);
            mRight.gameObject.SetActive(true);
            mFocus.gameObject.SetActive(true);
            mHalo.gameObject.SetActive(false);
            mHalo.transform.localPosition = new Vector3(mData.x, mData.y);
            mFocus.transform.localPosition = new Vector3(mData.x, mData.y);
            // The focus starts five times larger and shrinks to normal size over half a second;
            // when that one-shot finish callback fires it hands over to the halo, which pulses in
            // scale between 1 and 1.5 and fades in and out in ping-pong.
            mFocus.transform.localScale = new Vector3(5.0f, 5.0f, 1.0f);
            TweenScale tweenScale = TweenScale.Begin(mFocus.gameObject, 0.5f, Vector3.one);
            tweenScale.method = UITweener.Method.EaseIn;
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                mFocus.gameObject.SetActive(false);
                mHalo.gameObject.SetActive(true);
                mHalo.transform.localScale = Vector3.one;
                tweenScale = TweenScale.Begin(mHalo.gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1.0f));
                tweenScale.style = UITweener.Style.PingPong;
                tweenScale.method = UITweener.Method.Linear;
                mHalo.alpha = 0.0f;
                TweenAlpha tweenAlpha = TweenAlpha.Begin(mHalo.gameObject, 0.5f, 1.0f);
                tweenAlpha.style = UITweener.Style.PingPong;
            }, true);
            // position is reused across all four blockers: x stays 0 for Top and Bottom, which
            // span the full width, and is only set for Left and Right. Each blocker is sized to
            // the gap between a hole edge and the screen edge and centred in that gap. With a
            // 640-high screen and a hole at y 0 of height 100, Top is 270 high and centred at y =
            // 50 + 135 = 185.
            Vector3 position = new Vector3();
            Vector2 size = new Vector2();
            size.x = Config.RealWidth;
            size.y = Config.RealHeight / 2.0f - mData.y - mData.height / 2.0f;
            position.y = mData.y + mData.height / 2.0f + size.y / 2.0f;
            mTop.transform.localPosition = position;
            mTop.width = (int)size.x;
            mTop.height = (int)size.y;
            size.x = Config.RealWidth;
            size.y = Config.RealHeight / 2.0f + mData.y - mData.height / 2.0f;
            position.y = mData.y - mData.height / 2.0f - size.y / 2.0f;
            mBottom.transform.localPosition = position;
            mBottom.width = (int)size.x;
            mBottom.height = (int)size.y;
            position.y = mData.y;
            // Left and Right only cover the hole's own height, at y = mData.y, since Top and
            // Bottom already cover the rows above and below.
            size.x = Config.RealWidth / 2.0f + mData.x - mData.width / 2.0f;
            size.y = mData.height;
            position.x = mData.x - mData.width / 2.0f - size.x / 2.0f;
            mLeft.transform.localPosition = position;
            mLeft.width = (int)size.x;
            mLeft.height = (int)size.y;
            size.x = Config.RealWidth / 2.0f - mData.x - mData.width / 2.0f;
            size.y = mData.height;
            position.x = mData.x + mData.width / 2.0f + size.x / 2.0f;
            mRight.transform.localPosition = position;
            mRight.width = (int)size.x;
            mRight.height = (int)size.y;
        }
    }

    public void Show(Rect rt)
    {
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        mData = rt;
        InvalidNow();
    }

    public void Show(Rect rt, Vector3 posOffset, Vector3 sizeOffset)
    {
        rt.x += posOffset.x;
        rt.y += posOffset.y;
        rt.width += sizeOffset.x;
        rt.height += sizeOffset.y;
        Show(rt);
    }

    public void Show(Transform trans)
    {
        Vector3 offset = Vector3.zero;
        Show(trans, offset, offset);
    }

    public void Show(Transform trans, Vector3 posOffset, Vector3 sizeOffset)
    {
        // The bounds give the target's size; its world position, converted into the overlay
        // parent's local space, becomes the hole's centre.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
        Vector3 position = trans.position;
        Vector3 localPosition = transform.parent.InverseTransformPoint(position);
        Rect rt = new Rect();
        rt.x = localPosition.x + posOffset.x;
        rt.y = localPosition.y + posOffset.y;
        rt.width = bounds.size.x + sizeOffset.x;
        rt.height = bounds.size.y + sizeOffset.y;
        Show(rt);
    }

    public void Hide()
    {
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }
    }
}
