/*
 * Draws one entry of the zigzag activity menu. CommitData places the image left or right by dir
 * and tilts the connecting line to match. If the activity is not open yet, it swaps to the dimmed
 * sprite with a level badge or a days counter. A click shows why the activity is closed, or passes
 * the entry to the list's event handler when it is open.
 */
using UnityEngine;

public class UIActivityItemRenderer : UIItemRenderer
{
    private UISprite mImage;

    private NumberSprite mNumber;

    private GameObject mFlag;

    private GameObject mLine;

    private GameObject mLocker;

    private Transform mTime;

    private NumberSprite mTimeNum;

    protected override void Start()
    {
        mImage = UnityHelper.GetSprite(transform, "Image");

        mFlag = UnityHelper.GetObject(mImage, "Flag");

        mLine = UnityHelper.GetObject(transform, "Line");

        mLocker = UnityHelper.GetObject(mImage, "Locker");
        mNumber = UnityHelper.Get<NumberSprite>(mLocker, "Number");
        mTime = UnityHelper.Get<Transform>(mImage, "Time");
        mTimeNum = UnityHelper.Get<NumberSprite>(mTime, "Number");

        UIEventListener.Get(mImage.gameObject).onClick = OnClickImage;

        base.Start();
    }

    protected override void CommitData()
    {
        ActivityValue act = mData as ActivityValue;
        if (act != null)
        {
            Vector3 pos = mImage.transform.localPosition;
            // ActivityController sets dir to 1 or -1, so the image sits at x 160 or -160 and the
            // line tilts 20 or -20 degrees.
            pos.x = 160 * act.dir;
            mImage.transform.localPosition = pos;
            mImage.spriteName = act.module;

            Vector3 angle = mLine.transform.localEulerAngles;
            angle.z = 20 * act.dir;
            mLine.transform.localEulerAngles = angle;

            mLine.SetActive(!act.isLast);

            mFlag.SetActive(act.flag);
            mFlag.SetActive(false);
            // Locker and timer are hidden first and shown only by the checks below.
            mLocker.SetActive(false);
            mTime.gameObject.SetActive(false);

            XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>(act.module);
            if (xmlOpen != null && xmlOpen.open_point > GlobalModel.GetUser().level)
            {
                mFlag.SetActive(false);
                mLocker.SetActive(true);
                mImage.spriteName = act.module + "_D";
                mNumber.Number = xmlOpen.open_point.ToString();
            }
            // This runs after the level check, so an entry that is both locked and timed shows the
            // badge and the timer together, with the dimmed sprite.
            if (act.time > 0)
            {
                mFlag.SetActive(false);
                mTime.gameObject.SetActive(true);
                mImage.spriteName = act.module + "_D";
                mTimeNum.Number = act.time.ToString();
            }
        }
    }

    void OnClickImage(GameObject go)
    {
        ActivityValue act = mData as ActivityValue;
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>(act.module);
        // Same order as CommitData: the level lock first, then days left, and only an open
        // activity raises the Click event.
        if (xmlOpen != null && xmlOpen.open_point > GlobalModel.GetUser().level)
        {
            LabelAlert.Show(xmlOpen.point_out, null);
        }
        else if (act.time > 0)
        {
            LabelAlert.Show(act.time + "天后開放", null);
        }
        else if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
