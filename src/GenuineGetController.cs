/*
 * Drives the draw panel: a row of five quality balls, a grid of obtained entries, and buttons for
 * a single draw, a ten-draw and a special summon. Each button sends a GenuineModel request and
 * disables all three buttons. The result observers append the new entries, re-centre the balls on
 * the current star's quality, and play a burst effect and a character animation. When the
 * animation timer fires, SetPos scrolls the grid and tweens the newest icon toward its cell, and
 * the buttons are re-enabled when that tween ends. The parent pushes the full list through Data
 * and InvalidNow, and CommitData rebuilds the collection from it.
 */
using System;
using UnityEngine;

public delegate void GenuineDelegate(int length);
public class GenuineGetController : UIAutoCommitBehaviour
{
    public UIWidget container;
    public UIPanel pnlGernuine;
    public UIButton btnSatrt;
    public UIButton btnCall;
    private GameObject mGenuineBall;
    private GenuineBallController[] mGenuineBalls;
    public UILabel lblGenuinePrice;
    public UILabel lblCallPrice;
    public Transform gernuineCrl;
    private UIButton mBtn10;
    private UISprite mLine;
    private UIListLayoutTiled mGernuineContent;
    private ListCollection mGenuineCollection;
    private GenuineModel mGenuineModel;
    private UISprite mEffects;
    private UISpriteAnimation mEffect;
    private UISprite mNewGen;
    private UISpriteAnimation mNewGenEf;
    private UISprite mGirl;
    private UISpriteAnimation mGirlEf;
    private UILabel mLblCall;
    private int mCallNum;
    private int mPos;
    private GenuineVO mData;
    private int mGenuineCout;
    /// <summary>
    /// Both tables are indexed by a ball's distance from the centred ball. Distance 0 sits at (0,0)
    /// with scale 1.0, and distance 4 sits at (±255,80) with scale 0.5.
    /// </summary>
    private int[][] mBallPos = new int[][] { new int[2], new int[] { 125, 10 }, new int[] { 180, 25 }, new int[] { 225, 50 }, new int[] { 255, 80 } };
    private float[] mBallScal = new float[] { 1.0f, 0.8f, 0.7f, 0.6f, 0.5f };

    // Use this for initialization
    protected override void Start()
    {
        // 300 units of fixed bars are subtracted from the screen height. For RealHeight 960 this
        // gives 660, so the clip region is 660/2 − 45 = 285 tall with its centre at y = -142.5.
        int height = (((int)Config.RealHeight)- 50 - 120 - 50 - 80);
        gernuineCrl.localPosition = new Vector3(0, - Config.RealHeight + 136, 0);
        Vector4 region = pnlGernuine.baseClipRegion;
        region.w = height / 2 - 45;
        region.y = -region.w/2;
        pnlGernuine.baseClipRegion = region;
        pnlGernuine.transform.localPosition = new Vector3(0, -155, 0);
        container.height = (int)Config.RealHeight;
        container.transform.localPosition = pnlGernuine.transform.localPosition;

        mGenuineModel = ModelManager.GetModel<GenuineModel>();
        mGenuineModel.AddObserver("startGenuineResult", OnStartGenuineResult);
        mGenuineModel.AddObserver("BtnResult",OnBtnResult);
        mGenuineModel.AddObserver("CallGenuineResult", OnCallGenuineResult);

        Transform board = (Transform)UnityHelper.Get<Transform>(this.transform, "GenuineCtrl");
        mBtn10 = UnityHelper.Get<UIButton>(board, "BtnGenuine10");
        mGernuineContent = pnlGernuine.GetComponentInChildren<UIListLayoutTiled>();
        mGernuineContent.ItemRenderer = AssetManager.LoadAtModule("GenuinesItemRenderer","Genuine");

        EventDelegate.Add(btnSatrt.onClick, OnClickStart);
        EventDelegate.Add(btnCall.onClick, OnClickCall);
        EventDelegate.Add(mBtn10.onClick, OnClickStart10);

        mLine = UnityHelper.GetSprite(this.transform, "Line");
        // The divider goes below the clip region; for height 660 that is y = -330 − 90 = -420.
        mLine.transform.localPosition = new Vector3(0, -height/2 - 40 - 50);
        mGenuineBall = UnityHelper.GetObject(this.transform, "GenuineCtrl/Genuines");
        // Five balls are created and given the sprite names zhenqi_quality_1 to zhenqi_quality_5.
        // CreateBall later centres the ball at index quality − 1.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = AssetManager.LoadAtModule("GenuineBall","Genuine");
            GameObject instance = Instantiate(obj) as GameObject;
            instance.transform.parent = mGenuineBall.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            GenuineBallController ball = instance.GetComponent<GenuineBallController>();
            string data = "zhenqi_quality_" + (i + 1).ToString();
            ball.Data = data;
        }
        mGenuineBalls = mGenuineBall.GetComponentsInChildren<GenuineBallController>();
        mEffects = UnityHelper.GetSprite(mGenuineBall, "Sprite");
        mEffect = mEffects.GetComponent<UISpriteAnimation>();
        mNewGen = UnityHelper.GetSprite(mGenuineBall, "New");//強化效果
        mNewGenEf = mNewGen.GetComponent<UISpriteAnimation>();
        
        mNewGenEf.framesPerSecond = 9;
        mGirl = UnityHelper.GetSprite(board, "Bg/Bg");
        mGirlEf = mGirl.GetComponent<UISpriteAnimation>();
        mGirlEf.framesPerSecond = 4;
        mGirlEf.loop = false;
        mGirlEf.Pause();
        // mPos is the vertical offset between the new-entry sprite and the grid content, each
        // summed through its parents. SetPos uses it to turn a grid position into a target for
        // that sprite.
        int height1 = (int)(mNewGen.transform.localPosition.y + mGenuineBall.transform.localPosition.y + board.localPosition.y);
        int height2 = (int)(pnlGernuine.transform.localPosition.y + mGernuineContent.transform.localPosition.y);
        mPos = height1 - height2;
        GlobalModel globoalModel = ModelManager.GetModel<GlobalModel>();
        // The owned count of direct item 12085 is used, or 0 when the global model has none.
        DirectValue value = globoalModel.GetDirectByID(12085);
        mCallNum = value == null ? 0 : value.num;
        mLblCall = UnityHelper.GetLabel(lblCallPrice, "Label/Sprite/Label");
        // The colour codes make the cost "1" yellow and the owned count green.
        mLblCall.text = "[ffff00]1[00ff00](擁有" + mCallNum + ")";
        mLblCall.MakePixelPerfect();
        mGenuineCollection = new ListCollection();
        base.Start();
    }

    /// <summary>
    /// 召唤战魂结果
    /// </summary>
    /// <param name="data"></param>
    private void OnCallGenuineResult(object data)
    {
        // The owned count is decreased locally, stopping at 0, and the rest of the handling is
        // shared with a normal draw result.
        if (mCallNum > 0)
        {
            mCallNum--;
        }
        mLblCall.text = "[ffff00]1[00ff00](擁有" + mCallNum + ")";
        mLblCall.MakePixelPerfect();
        OnStartGenuineResult(data);
    }

    private void OnBtnResult(object data)
    {
        // A BtnResult notification is one of the two places where the buttons are re-enabled; the
        // other is the end of SetPos's tween.
        SetBtn(true);
    }

    /// <summary>
    /// 強化特效播放完成
    /// </summary>
    private void OnEffectFinish()
    {
        // This acts only while the burst animation is still playing: it hides the sprite, rewinds
        // the animation and unregisters itself from the timer.
        if (mEffect.isPlaying)
        {
            mEffects.gameObject.SetActive(false);
            mEffect.ResetToBeginning();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    void OnDestroy()
    {
        if (mGenuineModel != null)
        {
            mGenuineModel.RemoveObserver("startGenuineResult", OnStartGenuineResult);
            mGenuineModel.RemoveObserver("BtnResult", OnBtnResult);
            mGenuineModel.RemoveObserver("CallGenuineResult", OnCallGenuineResult);
            // Both timer handlers are removed as well, so neither fires on a destroyed controller.
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
            UpdateManager.GetInstance().RemoveTimerHandler(OnGirlEffectFinish);
        }
    }

    private void OnGetGenuineListResult(object data)
    {
        Data = mGenuineModel.GenuineVO;
        InvalidNow();
    }
   
    /// <summary>
    /// 附上数据源
    /// </summary>
    public GenuineVO Data
    {
        set { mData = value; }
    }

    /// <summary>
    /// 刷新 战魂珠
    /// </summary>
    /// <param name="index"></param>
    private void CreateBall(int index)
    {
        for (int i = 0; i < mGenuineBalls.Length; i++)
        {
            // With index 2, ball 0 gets d = -1, n = 2 and goes to (-180,25) at scale 0.7. Ball 2
            // gets n = 0 and goes to (0,0) at 1.0, and ball 4 goes to (180,25). Each tween takes
            // 0.3 s.
            int d = i - index > 0 ? 1 : -1;
            int n = Math.Abs(i - index);
            TweenPosition.Begin(mGenuineBalls[i].transform.gameObject, 0.3f, new Vector3(d * mBallPos[n][0], mBallPos[n][1], 0));
            TweenScale.Begin(mGenuineBalls[i].transform.gameObject, 0.3f, new Vector3(mBallScal[n], mBallScal[n], 0));                 
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The collection is rebuilt from scratch, and each entry's flags are reset so its icon
            // opens the upgrade alert with no check mark shown.
            mGenuineCollection.Clear();
            foreach (GenuineValue value in mData.listvo)
            {
                value.item_type = 0;
                value.check = false;
                value.shop = 0;
                mGenuineCollection.Add(value);
            }
             mGernuineContent.DataProvider = mGenuineCollection;
            mGenuineCout = 0;
            // The count matches the full list, which SetPos relies on to find the last cell.
            mGenuineCout = mData.listvo.Count;
            XmlZhenqiChoose xml = XmlModel.Get<XmlZhenqiChoose>(mData.cur_star);
            CreateBall(xml.quality - 1);

            // The draw price comes from the config row for the current star, and the summon price
            // comes from the list's gold value.
            lblGenuinePrice.text = xml.zhenqi_cost;
            lblGenuinePrice.MakePixelPerfect();
            lblCallPrice.text = mData.gold.ToString();
            lblCallPrice.MakePixelPerfect();
        }
    }

    private void SetBtn(bool bo)
    {
        btnCall.enabled = bo;
        btnSatrt.enabled = bo;
        mBtn10.enabled = bo;
    }

    /// <summary>
    /// 强化
    /// </summary>
    private void OnClickStart()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ASObject obj = new ASObject();
        obj["num"] = 1;
        mGenuineModel.DoStartGenuineRequest(obj);
        // The buttons stay disabled until BtnResult arrives or SetPos's icon tween finishes.
        SetBtn(false);
    }

    /// <summary>
    ///10连强化
    /// </summary>
    private void OnClickStart10()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ASObject obj = new ASObject();
        obj["num"] = 10;
        mGenuineModel.DoStartGenuineRequest(obj);
        SetBtn(false);
    }


    /// <summary>
    /// 强化结果
    /// </summary>
    /// <param name="data"></param>
    private void OnStartGenuineResult(object data)
    {
        // New entries are appended to the existing grid, not swapped in. vo.listvo must be
        // non-empty because its last element is read below.
        GenuineVO vo = (GenuineVO)data;
        for (int i = 0; i < vo.listvo.Count; i++)
        {
            mGenuineCollection.Add(vo.listvo[i]);
        }
        mGernuineContent.DataProvider = mGenuineCollection;
        mGenuineCout += vo.listvo.Count;

        //刷新 战魂珠
        XmlZhenqiChoose xml = XmlModel.Get<XmlZhenqiChoose>(vo.cur_star);
        CreateBall(xml.quality - 1);
        lblGenuinePrice.text = xml.zhenqi_cost;
        lblGenuinePrice.MakePixelPerfect();

        //播放强化特效
        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // With framesPerSecond 20 the timer delay is 20 × 0.1 − 0.8 = 1.2 s.
        float seconds = mEffect.framesPerSecond * 0.1f - 0.8f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, seconds, -1);
        mNewGenEf.Pause();
        // The last drawn entry supplies the atlas and frame prefix for the flying icon, which
        // starts at the ball group's origin.
        GenuineValue value = vo.listvo[vo.listvo.Count - 1];
        XmlZhenqi zhenqi = XmlModel.Get<XmlZhenqi>(value.item_id);
        string assetPath = AssetURI.GetUIEffectsPath(zhenqi.head_icon);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(assetPath);
        mNewGen.atlas = atlas;
        mNewGen.MakePixelPerfect();
        mNewGen.gameObject.SetActive(true);
        mNewGen.transform.localPosition = Vector3.zero;
        mNewGenEf.namePrefix = zhenqi.head_icon;
        mNewGenEf.Play();

        mGirlEf.Play();
        // At the 4 fps set in Start, the delay is 0.4 s before OnGirlEffectFinish checks the
        // animation.
        float girlseconds = mGirlEf.framesPerSecond * 0.1f;
        UpdateManager.GetInstance().AddTimerHandler(OnGirlEffectFinish, girlseconds, -1);
    }

    /// <summary>
    /// 更新列表重新布局
    /// </summary>
    private void SetPos()
    {
        //移动列表
        int row = mGernuineContent.childrenCount / mGernuineContent.columnLimit;//攜行數總數
        // With row 4, a count of 10 gives 10/4 = 2. A count of 8 divides evenly and gives 8/4 − 1
        // = 1.
        int line = mGenuineCout % row == 0 ? mGenuineCout / row - 1 : mGenuineCout / row;//携带數據排行數
        int height = ((line + 1) * mGernuineContent.cellHeight > (int)pnlGernuine.height) ? ((line + 1) * mGernuineContent.cellHeight + (int)pnlGernuine.clipOffset.y - (int)pnlGernuine.height + 16) : 0;
        Vector3 to = new Vector3(0, pnlGernuine.transform.localPosition.y + height);
        SpringPanel.Begin(pnlGernuine.gameObject, to, 18.0f);
        //移动new精靈
        int row1 = mGenuineCout % row == 0 ? row : mGenuineCout % row;
        // With cellWidth 100 and row1 2, newX = 200 − 300 = -100.
        int newX = mGernuineContent.cellWidth * row1 - mGernuineContent.cellWidth * 3;
        // When the grid has scrolled, the target depth is clamped to the panel height.
        int newY = (line + 1) * mGernuineContent.cellHeight > (int)pnlGernuine.height ? (int)pnlGernuine.height : (line + 1) * mGernuineContent.cellHeight + 16;
        TweenPosition tween = TweenPosition.Begin(mNewGen.gameObject, 0.4f, new Vector3(newX, -mPos + mNewGen.height / 2 - newY+mNewGen.height-16));
        // When the tween finishes, the draw flow ends: the icon is hidden, the character sprite
        // returns to frame "00001" and the buttons are re-enabled.
        EventDelegate.Add(tween.onFinished, delegate()
        {
            mNewGen.gameObject.SetActive(false);
            mGirl.spriteName = "00001";
            SetBtn(true);
        });
    }

    /// <summary>
    /// 召唤战魂
    /// </summary>
    private void OnClickCall()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // The confirmation prompt appears only when none are owned and the model's status is 0;
        // its answer comes back through OnCall. Otherwise the summon is sent directly as if
        // confirmed.
        if (mCallNum <= 0 && mGenuineModel.GenuineVO.status == 0)//不需要聚靈珠 提示
        {
            Alert alert = Alert.Show("是否花費" + mData.gold + "金判特殊召喚橙色戰魂珠？", string.Empty, 3u, null, OnCall);
            alert.LabelNo = "不再提示";
        }
        else//需要聚靈珠
        {
            OnCall(1);
        }
    }

    /// <summary>
    /// 召唤alert回调
    /// </summary>
    /// <param name="detail"></param>
    private void OnCall(uint detail)
    {
        // A detail of 1 summons and 2 buys the energy item; any other value sends nothing and
        // leaves the buttons as they are.
        if (detail == 1)//确定召唤
        {
            mGenuineModel.DoCallGenuineRequest();
            SetBtn(false);
        }
        if (detail == 2)//确定购买聚靈珠
        {
            mGenuineModel.DoQuickEnergyRequest();
            SetBtn(false);
        }
    }

    /// <summary>
    /// 更新列表特效播放完成
    /// </summary>
    private void OnGirlEffectFinish()
    {
        // This follows the same pattern as OnEffectFinish: it acts only while the character
        // animation is still playing, starts SetPos and unregisters itself.
        if (mGirlEf.isPlaying)
        {
            SetPos();
            UpdateManager.GetInstance().RemoveTimerHandler(OnGirlEffectFinish);
        }
    }
}
