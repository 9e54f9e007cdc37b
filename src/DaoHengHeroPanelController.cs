/*
 * Hero picker panel opened from the main screen; it lists the heroes whose race matches the
 * selected tab, minor 1 or 2. Data holds the full list, mHeroData the filtered part, and
 * CommitData pushes mHeroData to the grid. Start sizes the panel to the screen, builds the tabs
 * and filters by race 1, so Data has to be set before Start runs. After that, tab clicks and new
 * Data values refilter by mSelectedMinor.
 */
using UnityEngine;
using System.Collections.Generic;

public class DaoHengHeroPanelController : Controller
{
    private UIGrid mBtnGrid;
    private UIListLayout mGrid;
    private UIButton mBtnReturn;

    private List<GameObject> mBtnGame;
    private UIPanel mHeroPanel;

    private List<DaoHengHeroValue> mData;
    private List<DaoHengHeroValue> mHeroData;
    /// <summary>
    /// Race of the selected tab. It starts at 1, which matches the filter in Start.
    /// </summary>
    private int mSelectedMinor = 1;
    protected override void Start()
    {
        base.Start();

        UISprite _overlay = UnityHelper.GetSprite(transform, "Overlay");
        _overlay.height = (int)Config.RealHeight;
        _overlay.transform.localPosition = new Vector3(0, -(int)Config.RealHeight / 2, 0);
        UISprite _background = UnityHelper.GetSprite(transform, "Background");
        _background.height = (int)Config.RealHeight - 236;
        UISprite _bg = UnityHelper.GetSprite(transform, "Bg");
        _bg.height = (int)Config.RealHeight - 456;

        mHeroPanel = UnityHelper.Get<UIPanel>(transform, "HeroPanel");
        Vector4 _baseVector = mHeroPanel.baseClipRegion;
        // The clip height follows the inner background minus 5, and y = -w/2 puts its top edge at
        // 0. Example: RealHeight 1136 gives a bg of 680, so w is 675 and y is -337.5.
        _baseVector.w = _bg.height - 5;
        _baseVector.y = -_baseVector.w / 2;
        mHeroPanel.baseClipRegion = _baseVector;

        mBtnGrid = UnityHelper.Get<UIGrid>(transform, "Border/Tab");
        mBtnGame = new List<GameObject>();

        mGrid = UnityHelper.Get<UIListLayout>(transform, "HeroPanel/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("DaoHengItemRenderer", "DaoHeng");
        mHeroData = new List<DaoHengHeroValue>();

        mBtnReturn = UnityHelper.GetButton(transform, "BtnReturn");
        mBtnReturn.transform.localPosition = new Vector3(0, -(int)Config.RealHeight + 181, 0);
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);

        for (int i = 0; i < mBtnGame.Count; i++)
        {
            Destroy(mBtnGame[i].gameObject);
        }
        mBtnGame.Clear();

        // Creates tabs for minor 1 and minor 2. is_on holds the selected minor, which is 1 at
        // first.
        for (int i = 0; i < 2; i++)
        {
            ASObject _obj = new ASObject();
            _obj["majorType"] = (int)Major_Type.Natural;
            _obj["minor"] = (int)(i + 1);
            _obj["is_on"] = 1;

            GameObject _key = AssetManager.LoadAtModule("ChartMinorItemRenderer", "Chart");
            GameObject _btn = Instantiate(_key) as GameObject;
            _btn.transform.parent = mBtnGrid.transform;
            _btn.transform.localScale = Vector3.one;
            _btn.transform.localPosition = Vector3.zero;

            ChartMinorItemRendererController _minor = _btn.GetComponent<ChartMinorItemRendererController>();
            _minor.Data = _obj;
            _minor.eventHandler = OnClickMinor;

            mBtnGame.Add(_btn);
        }

        mBtnGrid.repositionNow = true;

        foreach (DaoHengHeroValue val in mData)
        {
            if (val.race == 1)
            {
                mHeroData.Add(val);
            }
        }

        CommitData();
    }

    private void OnClickReturn()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }

    private void OnClickMinor(string type, object data)
    {
        if (type == "clickMinor")
        {
            ASObject _obj = (ASObject)data;
            int _selectMinorType = (int)_obj["minor"];
            mSelectedMinor = _selectMinorType;

            mHeroData.Clear();
            if (null != mData)
            {
                foreach (DaoHengHeroValue val in mData)
                {
                    if(val.race  == _selectMinorType)
                    {
                        mHeroData.Add(val);
                    }
                }
            }

            for (int i = 0; i < mBtnGame.Count; i++)
            {
                ChartMinorItemRendererController _minor = mBtnGame[i].GetComponent<ChartMinorItemRendererController>();
                ASObject _data = (ASObject)_minor.Data;
                // Every tab's data gets the selected minor in is_on and is reassigned so the tab
                // redraws.
                _data["is_on"] = _selectMinorType;
                _minor.Data = _data;
            }

            CommitData();
        }
    }

    /// <summary>
    /// After Start, the setter filters the new list by the selected tab and redraws it.
    /// </summary>
    public virtual List<DaoHengHeroValue> Data
    {
        get
        {
            return mData;
        }

        set
        {
            mData = value;
            // Before Start, mHeroData is null, so the value is only stored and Start does the
            // first filtering.
            if (null != mHeroData)
            {
                mHeroData.Clear();
                if (null != mData)
                {
                    foreach (DaoHengHeroValue val in mData)
                    {
                        if (val.race == mSelectedMinor)
                        {
                            mHeroData.Add(val);
                        }
                    }
                }
            }
            CommitData();
        }
    }

    protected virtual void CommitData()
    {
        if (null != mHeroData)
        {
            mGrid.DataProvider = new ListCollection(mHeroData);
        }
    }
}
