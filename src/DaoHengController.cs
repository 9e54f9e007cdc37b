/*
 * Runs the hero affection screen. Start wires the views and the model observers, requests the food
 * list, parses the attribute bonuses for each improvement, and fills a three-item wrapping
 * carousel with the owned heroes. When a hero is centered, either by dragging or by picking one in
 * the hero panel (which arrives as checkDaoHengHero), the experience bar, the crit-chance text and
 * the attribute list are refreshed. Clicking a food or the give-all button sends a request
 * carrying the centered hero's id. The result handlers update the food stock, then ClearHero
 * compares the old and new hero values to show the affection gained, any level-ups and any
 * unlocked attributes. Finally the new value is written back to the centered item.
 */
using UnityEngine;
using System.Collections.Generic;

public class DaoHengController : Controller
{


    private UIPanel mHeroBody;
    private UIWrapContent mHeroList;
    /// <summary>
    /// mHeroList and mCenter sit on the same HeroList object. mCenter.centeredObject is where food
    /// requests and ClearHero read the current hero from.
    /// </summary>
    private UICenterOnChild mCenter;

    private UISprite mEffects;
    private UISpriteAnimation mEffect;


    private UIGrid mFood;
    /// <summary>
    /// Food item objects currently under mFood. CreatFoodList destroys them and rebuilds them from
    /// the model.
    /// </summary>
    private List<GameObject> mFoodGame;

    private UILabel mLblExp;
    private UILabel mLblDesc;

    private UISprite mProgressBg;
    private UISprite mProgress;

    private DaoHengModel mDaoHengModel;

    private UIButton mBtnShenmo;

    private DaoHengHeroPanelController mHeroPanel;

    private UIListLayout mNature;
    private UILabel mLblNatureDesc;

    private UIPanel mNatureCanvas;

    private UIPanel mNaturePnl;

    private UIButton mBtnTween;
    private UISprite mNatureIcon;

    /// <summary>
    /// Owned-hero list from GetHaveHero, stored as object and cast to List&lt;DaoHengHeroValue&gt;
    /// in OnInitBody.
    /// </summary>
    private object mData;

    /// <summary>
    /// Maps an improvement id, written as a string, to its parsed List&lt;DaoHengImprovement&gt;.
    /// CreeteData fills it once.
    /// </summary>
    private ASObject mArrList;

    private Transform mButton;
    private UIButton mBtnShop;
    private UIButton mBtnArena;

    private UILabel mBottomDesc;

    private UIButton mBtnEatAllFood;
    /// <summary>
    /// Id of the food sent in the last single eat request. OnEetFoodResult matches against it and
    /// then resets it to 0.
    /// </summary>
    private int mFoodId;

    private UISprite mImgBaoji;

    /// <summary>
    /// Renderer that was centered most recently; OnMoveToBody writes a picked hero into it.
    /// </summary>
    private DaoHengBodyItemRendererController mCenterRender;

    protected override void Start()
    {
        base.Start();

        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        // Asks for the food list; the reply comes through OnOpenDaohengListResult, which rebuilds
        // the food grid.
        mDaoHengModel.DoOpenDaohengListRequest();

        mDaoHengModel.AddObserver("checkDaoHengHero", OnCreatHero);
        mDaoHengModel.AddObserver("OpenDaohengListResult", OnOpenDaohengListResult);
        mDaoHengModel.AddObserver("EetFoodResult", OnEetFoodResult);
        mDaoHengModel.AddObserver("EatAllFoodResult", OnEatAllFoodResult);

        //设置背景部分
        UITexture _background = UnityHelper.Get<UITexture>(transform, "Background");
        // Height follows the screen height but never drops below 960, e.g. a RealHeight of 800
        // still gives 960.
        _background.height = Mathf.Max((int)Config.RealHeight, 960);
        _background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);

        Transform _Border = UnityHelper.Get<Transform>(transform, "Border");
        GameObject _userInfo = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject _user = Instantiate(_userInfo) as GameObject;
        _user.transform.parent = _Border.gameObject.transform;
        _user.transform.localPosition = new Vector3(0, -20, 0);
        _user.transform.localScale = Vector3.one;

        Transform _bottom = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Bottom");
        // Taller screens push the bottom block further down. With RealHeight 1136 the offset is
        // 400 and y = -568 - 400 = -968; with 960 it is 300 and y = -480 - 300 = -780.
        int _height = Config.RealHeight > 965 ? 400 : 300;
        _bottom.localPosition = new Vector3(0, -(int)Config.RealHeight / 2 - _height);

        mHeroBody = UnityHelper.Get<UIPanel>(transform, "DaoHengCanvas/HeroBody");
        mHeroBody.transform.localPosition = new Vector3(0, -(int)Config.RealHeight / 2 + 100, 0);

        Transform _effects = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Effects");
        // The effects, and later the crit image, take the hero body's position so their animations
        // play over the centered hero.
        _effects.transform.localPosition = mHeroBody.transform.localPosition;
        _effects.transform.localScale = new Vector3(2, 2, 2);
        mEffects = UnityHelper.GetSprite(transform, "DaoHengCanvas/Effects/Effects");
        mEffects.gameObject.SetActive(false);
        mEffect = mEffects.GetComponent<UISpriteAnimation>();

        mLblExp = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelExp");
        mProgressBg = UnityHelper.GetSprite(mLblExp, "ProgressBg");
        mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");

        mBtnShenmo = UnityHelper.GetButton(transform, "BtnPnl/BtnShenmo");
        EventDelegate.Add(mBtnShenmo.onClick, OnClickShenmo);

        mLblDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelDesc");

        mHeroPanel = UnityHelper.Get<DaoHengHeroPanelController>(transform, "DaoHengHeroPanel");

        mLblNatureDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/NatureCanvas/LabelDesc");
        mNature = UnityHelper.Get<UIListLayout>(transform, "DaoHengCanvas/NatureCanvas/NaturePanel/Grid");
        mNature.ItemRenderer = AssetManager.LoadAtModule("DaoHengNatureItemRenderer", "DaoHeng");

        mFood = UnityHelper.Get<UIGrid>(transform, "DaoHengCanvas/Bottom/Scrollview/ItemList");
        mFoodGame = new List<GameObject>();

        mBtnTween = UnityHelper.GetButton(transform, "DaoHengCanvas/NatureCanvas/Btn");
        EventDelegate.Add(mBtnTween.onClick, OnClickTween);
        mNatureIcon = UnityHelper.GetSprite(transform, "DaoHengCanvas/NatureCanvas/Btn/Sprite");
        mNatureIcon.gameObject.SetActive(false);

        mNatureCanvas = UnityHelper.Get<UIPanel>(transform,"DaoHengCanvas/NatureCanvas");
        mNaturePnl = UnityHelper.Get<UIPanel>(mNatureCanvas, "NaturePanel");

        mButton = UnityHelper.Get<Transform>(_bottom, "Button");
        mBtnShop = UnityHelper.GetButton(mButton, "BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        mBtnArena = UnityHelper.GetButton(mButton, "BtnArena");
        EventDelegate.Add(mBtnArena.onClick, OnClickArena);

        mBtnEatAllFood = UnityHelper.GetButton(_bottom, "BtnEatAll");
        EventDelegate.Add(mBtnEatAllFood.onClick, OnClickEatAllFood);

        mBottomDesc = UnityHelper.GetLabel(mButton, "Label");
        mBottomDesc.text = "可前往商店購買食品，或前往競技場兌換食品";
        mBottomDesc.MakePixelPerfect();

        Transform _baoji = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Baoji");
        _baoji.localPosition = mHeroBody.transform.localPosition;
        mImgBaoji = UnityHelper.GetSprite(transform, "DaoHengCanvas/Baoji/ImgBaoji");
        mImgBaoji.gameObject.SetActive(false);

        // CreeteData has to run before onCenter and onInitializeItem are hooked up, because
        // OnInitBody reads mData and OnMoveFinish reads mArrList.
        CreeteData();

        mCenter = UnityHelper.Get<UICenterOnChild>(transform, "DaoHengCanvas/HeroBody/HeroList");
        mCenter.onCenter = OnMoveFinish;

        mHeroList = UnityHelper.Get<UIWrapContent>(transform, "DaoHengCanvas/HeroBody/HeroList");
        // Only three body renderers are created. UIWrapContent recycles them, and OnInitBody gives
        // each one a hero by its real index.
        for (int i = 0; i < 3; i++)
        {
            GameObject _item = AssetManager.LoadAtModule("DaoHengBodyItemRenderer", "DaoHeng");
            NGUITools.AddChild(mHeroList.gameObject, _item);
        }
        mHeroList.onInitializeItem = OnInitBody;

        UIDragScrollView _scroll = UnityHelper.Get<UIDragScrollView>(mNatureCanvas, "Bg");
        // Dragging the nature background scrolls the attribute list panel.
        _scroll.scrollView = mNaturePnl.GetComponent<UIListScrollView>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (null != mDaoHengModel)
        {
            mDaoHengModel.RemoveObserver("checkDaoHengHero", OnCreatHero);
            mDaoHengModel.RemoveObserver("OpenDaohengListResult", OnOpenDaohengListResult);
            mDaoHengModel.RemoveObserver("EetFoodResult", OnEetFoodResult);
            mDaoHengModel.RemoveObserver("EatAllFoodResult", OnEatAllFoodResult);

            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    /// <summary>
    /// 初始化轉身顯示，initData：更新註冊的資料跟顯示數量
    /// </summary>
    /// <param name="go">
    /// 替換物件
    /// </param>
    /// <param name="wrapIndex">
    /// UIPanel中顯示數量+1
    /// </param>
    /// <param name="realIndex">
    /// 實際index
    /// </param>
    private void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        //資料長度
        List<DaoHengHeroValue> _LIST = mData as List<DaoHengHeroValue>;

        //實際位置
        var odd = realIndex % _LIST.Count;
        // realIndex can be negative or larger than the list. C# % keeps the sign of the dividend,
        // so with 5 heroes realIndex -7 gives -2, which is shifted to 3, and 12 gives 2; this
        // makes the carousel wrap endlessly. An empty list would make % divide by zero.
        if (odd < 0)
        {
            odd += _LIST.Count;
        }

        DaoHengBodyItemRendererController _body = go.GetComponent<DaoHengBodyItemRendererController>();
        _body.Data = _LIST[odd];
    }

    /// <summary>
    /// Shows a hero picked in the hero panel by overwriting the centered renderer's data, then
    /// refreshing the labels as if that item had just been centered.
    /// </summary>
    private void OnMoveToBody(object data)
    {
        DaoHengHeroValue _daoheng = data as DaoHengHeroValue;
        mCenterRender.Data = _daoheng;
        OnMoveFinish(mCenterRender.gameObject);
    }

    //商店
    private void OnClickShop()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Shop");
        ModelManager.GetModel<ShopModel>().ShowType = ShopController.ShowType.Jump;
    }

    //競技場
    private void OnClickArena()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Arena");
        ModelManager.GetModel<ArenaModel>().ShowType = ArenaController.ShowType.Shop;
    }

    //点击神魔召唤
    private void OnClickShenmo()
    {
        AudioManager.PlayButtonSound();
        mHeroPanel.gameObject.SetActive(true);
        // The panel is activated before Data is set. Until the panel's Start has created its
        // filtered list, the setter only stores the value.
        mHeroPanel.Data = mDaoHengModel.DaoHengHeroVO;
    }

    private void OnClickTween()
    {
        Transform _local = mNatureCanvas.transform;
        // A canvas x above 200 counts as collapsed: the tween moves it 240 to the left over 0.3 s
        // and swaps the button sprite. Otherwise it moves 240 to the right.
        int _x = (int)_local.localPosition.x;

        //展开
        if (_x > 200)
        {
            TweenPosition.Begin(mNatureCanvas.gameObject, 0.3f, new Vector3(_local.localPosition.x - 240, _local.localPosition.y, 0));
            mBtnTween.normalSprite = "BtnNature_2";
            mNatureIcon.gameObject.SetActive(false);
        }
        //缩回
        else
        {
            TweenPosition.Begin(mNatureCanvas.gameObject, 0.3f, new Vector3(_local.localPosition.x + 240, _local.localPosition.y, 0));
            mBtnTween.normalSprite = "BtnNature_1";
            mNatureIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called from the carousel's onCenter callback and from OnMoveToBody. Fills the bottom labels
    /// and the attribute list for the centered hero and stores its hero_id in the model's Game
    /// field.
    /// </summary>
    private void OnMoveFinish(GameObject center)
    {
        DaoHengBodyItemRendererController _render = center.GetComponent<DaoHengBodyItemRendererController>();
        // Centered objects that carry no body renderer are ignored.
        if (null != _render)
        {
            mLblExp.gameObject.SetActive(true);
            mLblDesc.gameObject.SetActive(true);

            DaoHengHeroValue _heroData = _render.Data as DaoHengHeroValue;
            mCenterRender = _render;

            mDaoHengModel.Game = _heroData.hero_id;

            mLblExp.text = _heroData.now_exp + "/" + _heroData.need_exp;
            mLblExp.MakePixelPerfect();
            // The bar is only resized when need_exp is non-zero. Example: a 300-wide background
            // with 50 of 200 exp gives 300 * 50 / 200 = 75.
            if (0 != _heroData.need_exp)
            {
                mProgress.width = (int)(mProgressBg.width * _heroData.now_exp / _heroData.need_exp);
            }

            mLblDesc.text = "好感度越高，贈禮時直接升級的機率越大，當前機率：" + ColorConfig.GreenString + _heroData.baoji;
            mLblDesc.MakePixelPerfect();

            mLblNatureDesc.text = XmlModel.Get<XmlHero>(_heroData.hero_id).name + "的屬性加成";
            mLblNatureDesc.MakePixelPerfect();
            
            string _key = XmlModel.Get<XmlHero>(_heroData.hero_id).improvement.ToString();
            // The key is the hero's improvement id as text, the same form CreeteData uses for its
            // keys.
            List<DaoHengImprovement> _improvement = (List<DaoHengImprovement>)mArrList[_key];
            // The copy is a new list holding the same objects, so the index and is_on values set
            // here also stay on the cached entries in mArrList.
            List<DaoHengImprovement> _improvementClone = new List<DaoHengImprovement>(); ;
            for (int i = 0; i < _improvement.Count; i++)
            {
                _improvement[i].index = i;
                // An attribute counts as unlocked once the hero's daoheng_lv reaches its level.
                if (_heroData.daoheng_lv >= _improvement[i].level)
                {
                    _improvement[i].is_on = true;
                }
                else
                {
                    _improvement[i].is_on = false;
                }
                _improvementClone.Add(_improvement[i]);
            }
            mNature.DataProvider = new ListCollection(_improvementClone);

            //獲取未開啟項
            for (int i = 0; i < _improvementClone.Count; i++)
            {
                if (false == _improvementClone[i].is_on)
                {
                    //手动设置
                    SetListPos(_improvementClone.Count, i - 2);
                    break;
                }
                else
                {
                    //全部開啟
                    if (i == _improvementClone.Count - 1)
                    {
                        SetListPos(_improvementClone.Count, i - 2);
                    }
                }
            }
        }
    }

    protected void SetListPos(int count, int index)
    {
        // Negative indexes, which the i - 2 above produces for the first rows, are clamped to 0.
        index = index < 0 ? 0 : index;
        // Each attribute row is taken as 40 units tall. If the rows from index onward are taller
        // than the panel, the target is that row; otherwise it is the end of the list. Example: 10
        // rows (400) in a 200-high panel: index 3 gives 400 - 120 = 280 > 200, so 120; index 8
        // gives 80, so 400 - 200 = 200.
        int _all = 40 * count;
        int _indexForY = _all - 40 * index > mNaturePnl.height ? 40 * index : _all - (int)mNaturePnl.height;
        // The spring target is the panel's current y plus the scroll amount plus clipOffset.y,
        // minus 5, with strength 8.
        SpringPanel.Begin(mNaturePnl.gameObject, new Vector3(mNaturePnl.transform.localPosition.x, mNaturePnl.transform.localPosition.y + _indexForY + mNaturePnl.clipOffset.y - 5f, 0), 8);
    }

    /// <summary>
    /// Handles checkDaoHengHero, sent by an owned hero item in the panel, then closes the panel.
    /// </summary>
    private void OnCreatHero(object data)
    {
        OnMoveToBody(data);
        mHeroPanel.gameObject.SetActive(false);
    }

    private void OnOpenDaohengListResult(object data)
    {
        CreatFoodList();
    }

    /// <summary>
    /// 重建食品畫面
    /// </summary>
    private void CreatFoodList()
    {
        // Old items are destroyed before new ones are created, so the grid ends up holding exactly
        // the model's foods.
        for (int i = 0; i < mFoodGame.Count; i++)
        {
            Destroy(mFoodGame[i].gameObject);
        }
        mFoodGame.Clear();

        for (int i = 0; i < mDaoHengModel.DaoHengFood.Count; i++)
        {
            GameObject _item = AssetManager.LoadAtModule("DaoHengFoodItemRenderer", "DaoHeng");
            GameObject _food = Instantiate(_item) as GameObject;
            _food.transform.parent = mFood.transform;
            _food.transform.localScale = Vector3.one;
            _food.transform.localPosition = Vector3.zero;
            DaoHengFoodItemRendererController _foods = _food.GetComponent<DaoHengFoodItemRendererController>();
            _foods.Data = mDaoHengModel.DaoHengFood[i];
            // Clicks on any food come back through OnClickFood.
            _foods.eventHandler = OnClickFood;

            mFoodGame.Add(_food);
        }

        mFood.repositionNow = true;

        // With no food, the shop and arena buttons are shown and give-all is disabled; with food,
        // it is the other way round.
        if (0 == mFoodGame.Count)
        {
            mButton.gameObject.SetActive(true);
            mBtnEatAllFood.isEnabled = false;
        }
        else
        {
            mButton.gameObject.SetActive(false);
            mBtnEatAllFood.isEnabled = true;
        }
    }

    private void OnClickFood(string type, object data)
    {
        if (type == "ClickFood")
        {
            // The request always targets the hero currently centered in the carousel.
            GameObject _center = mCenter.centeredObject;
            DaoHengBodyItemRendererController _render = _center.GetComponent<DaoHengBodyItemRendererController>();
            DaoHengHeroValue _hero = (DaoHengHeroValue)_render.Data;

            DaoHengFood _food = (DaoHengFood)data;

            ASObject _datas = new ASObject();
            _datas["hero_id"] = _hero.hero_id;
            _datas["food_id"] = _food.id;

            // Kept so the eat result can find which food to decrement.
            mFoodId = _food.id;

            mDaoHengModel.DoEatFoodRequest(_datas);

            // OnEffectFinish only acts while the effect animation is playing; here it stops any
            // effect still running before the result starts a new one.
            OnEffectFinish();
        }
    }

    private void OnEetFoodResult(object data)
    {
        // Finds the eaten food by mFoodId. With more than one left, its count drops by one and the
        // item refreshes. The last unit removes the food from the model and rebuilds the whole
        // grid.
        for (int i = 0; i < mFoodGame.Count; i++)
        {
            DaoHengFoodItemRendererController _render = mFoodGame[i].GetComponent<DaoHengFoodItemRendererController>();
            DaoHengFood _food = (DaoHengFood)_render.Data;
            if (_food.id == mFoodId)
            {
                if (_food.num > 1)
                {
                    _food.num--;
                    _render.Data = _food;
                }
                else
                {
                    mDaoHengModel.RemoveDaoHengFood(_food.id);
                    CreatFoodList();
                }
            }
        }

        mFoodId = 0;

        // data is the hero's updated value from the reply.
        ClearHero(data);
    }


    private void OnClickEatAllFood()
    {
        AudioManager.PlayButtonSound();
        // Asks for confirmation; OnEatAllFood receives the chosen button and acts only on OK.
        Alert.Show("系統將自動贈送最多50個食物，是否確定一鍵贈送？", string.Empty, 3u, null, OnEatAllFood);
    }

    private void OnEatAllFood(uint detail)
    {
        if (detail == (uint)Alert.Selection.OK)
        {
            GameObject _center = mCenter.centeredObject;
            DaoHengBodyItemRendererController _render = _center.GetComponent<DaoHengBodyItemRendererController>();
            DaoHengHeroValue _hero = (DaoHengHeroValue)_render.Data;

            ASObject _datas = new ASObject();
            _datas["hero_id"] = _hero.hero_id;

            mDaoHengModel.DoEatAllFoodRequest(_datas);

            OnEffectFinish();
        }
    }

    private void OnEatAllFoodResult(object data)
    {
        // Asks for the food list again because many foods may have been used; the reply rebuilds
        // the grid.
        mDaoHengModel.DoOpenDaohengListRequest();

        ClearHero(data);
    }

    /// <summary>
    /// Compares the centered hero's old value with data, the new value, to show what was gained,
    /// then stores the new value in the centered renderer.
    /// </summary>
    private void ClearHero(object data)
    {
        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // The timer interval is framesPerSecond times 0.1, e.g. 30 gives 3. OnEffectFinish then
        // hides the effect and removes the timer.
        float _time = mEffect.framesPerSecond * 0.1f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, _time, -1);

        GameObject _center = mCenter.centeredObject;
        DaoHengBodyItemRendererController _render = _center.GetComponent<DaoHengBodyItemRendererController>();
        DaoHengHeroValue _hero = (DaoHengHeroValue)_render.Data;

        XmlImprovement _improvement = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(_hero.hero_id).improvement);
        // spend_exp is split by '|' into one entry per level index, and each entry by ','. The
        // second value is summed for every level strictly between the old and the new level.
        string[] _spendArr = _improvement.spend_exp.Split('|');
        int _otherLv = 0;
        for (int i = 0; i < _spendArr.Length; i++)
        {
            if (i > _hero.daoheng_lv && i < ((DaoHengHeroValue)data).daoheng_lv)
            {
                string[] _jindu = _spendArr[i].Split(',');
                _otherLv += int.Parse(_jindu[1]);
            }
        }

        int _exp = 0;
        int _diffLv = ((DaoHengHeroValue)data).daoheng_lv - _hero.daoheng_lv;
        // With a level-up, the gain is the rest of the old level (need_exp minus old now_exp),
        // plus the middle levels, plus the new now_exp. Example: old level 2 at 30/100, new level
        // 4 at 20, and level 3 costing 150 gives 100 + 20 - 30 + 150 = 240. Without a level-up,
        // the gain is new now_exp minus old now_exp.
        if (_diffLv > 0)
        {
            _exp = _hero.need_exp + ((DaoHengHeroValue)data).now_exp - _hero.now_exp + _otherLv;
        }
        else
        {
            _exp = ((DaoHengHeroValue)data).now_exp - _hero.now_exp;
        }

        // A crit (is_bj == 1) plays the crit image instead of showing the text message.
        if (((DaoHengHeroValue)data).is_bj == 1)
        {
            mImgBaoji.gameObject.SetActive(true);
            TweenScale _scale = TweenScale.Begin(mImgBaoji.gameObject, 0.2f, Vector3.one);
            EventDelegate.Add(_scale.onFinished, TweenPosFinish);
        }
        else
        {
            if (_diffLv > 0)
            {
                LabelAlert.Show("獲得" + _exp + "點好感度，好感等級+" + _diffLv, null);
            }
            else
            {
                LabelAlert.Show("獲得" + _exp + "點好感度", null);
            }
        }

        if (((DaoHengHeroValue)data).daoheng_lv > _hero.daoheng_lv)
        {
            string _key = XmlModel.Get<XmlHero>(_hero.hero_id).improvement.ToString();
            List<DaoHengImprovement> _improvementList = (List<DaoHengImprovement>)mArrList[_key];

            int _lvDiff = ((DaoHengHeroValue)data).daoheng_lv - _hero.daoheng_lv;
            string _showMsg = string.Empty;
            foreach(DaoHengImprovement tmp in _improvementList)
            {
                // The target level is the new level minus the remaining difference plus 1, so
                // going from 2 to 4 looks for level 3 and then level 4. At most one entry per
                // level is added, the first in list order, and the loop stops once the difference
                // reaches 0.
                if (tmp.level == ((DaoHengHeroValue)data).daoheng_lv - _lvDiff + 1)
                {
                    _showMsg += tmp.name + "+" + tmp.value + "\n";
                    _lvDiff -= 1;
                    if (_lvDiff <= 0)
                    {
                        break;
                    }
                }
            }
            FloatText.show(_showMsg, 40, ColorConfig.GreenString, 0, 0, 0, 100, 0.6f, 888, false, "normal", null);
        }

            // Writing the new value and re-centering refresh the bar and the attribute list.
            _render.Data = data;
        mCenter.Recenter();
    }

    private void TweenPosFinish()
    {
        // After the scale-in, the image fades out over 1 s, then is hidden and reset to scale 2
        // and alpha 1, so the next crit scales it from 2 down to 1 again.
        TweenAlpha _alpha = TweenAlpha.Begin(mImgBaoji.gameObject, 1f, 0);
        EventDelegate.Add(_alpha.onFinished, delegate()
        {
            mImgBaoji.gameObject.SetActive(false);
            mImgBaoji.transform.localScale = new Vector3(2,2,2);
            mImgBaoji.alpha = 1;
        });
    }

    private void OnEffectFinish()
    {
        // Does nothing unless the animation is playing, so calling it before any effect has
        // started is harmless.
        if (true == mEffect.isPlaying)
        {
            mEffects.gameObject.SetActive(false);
            mEffect.ResetToBeginning();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    private void CommitData()
    {
        mLblExp.gameObject.SetActive(false);
        mLblDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds mArrList from every improvement row whose get_attribute is not empty. The string is
    /// split by '|' into 'level,entries' groups, the entries by ';', and each entry by '_' into a
    /// numeric-cell id and a value. Each entry becomes one DaoHengImprovement with that level, the
    /// cell's display name, and the value shown plain for num_type 1 or with '%' for num_type 2.
    /// </summary>
    private void CreeteData()
    {
        mArrList = new ASObject();
        List<XmlImprovement> _data = XmlModel.GetAll<XmlImprovement>();
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].get_attribute != string.Empty)
            {
                List<DaoHengImprovement> _improvement = new List<DaoHengImprovement>();
                string[] _other = _data[i].get_attribute.Split('|');
                for (int n = 0; n < _other.Length; n++)
                {
                    string[] _order = _other[n].Split(',');
                    string[] _json = _order[1].Split(';');
                    for (int lv = 0; lv < _json.Length; lv++)
                    {
                        DaoHengImprovement _value = new DaoHengImprovement();
                        _value.level = int.Parse(_order[0]);

                        string[] _lastValue = _json[lv].Split('_');
                        XmlNumericBaseCell _cell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(_lastValue[0]));
                        _value.name = _cell.display;
                        // Any other num_type leaves value unset.
                        if (_cell.num_type == 1)
                        {
                            _value.value = int.Parse(_lastValue[1]).ToString();
                        }
                        else if (_cell.num_type == 2)
                        {
                            _value.value = (int.Parse(_lastValue[1]) + "%");
                        }
                        _value.is_on = false;
                        _improvement.Add(_value);
                    }
                }

                mArrList[_data[i].id.ToString()] = _improvement;
            }
        }

        // mData is loaded last; OnInitBody depends on it.
        mData = mDaoHengModel.GetHaveHero();
    }
}
