/*
 * Drives a window where the player builds a new pattern from parts in four tabbed groups, shows it
 * beside the current pattern, and submits it. Start builds the view before it wires the events, so
 * every handler can rely on the toggles, the list and both renderers being present. CommitData
 * fills the list from whichever toggle is on, writes the cost, and sets both pattern renderers to
 * the model's initial pattern. Clicking a part marks it selected within its group's collection and
 * changes only the new-pattern renderer. Confirm compares the two renderers' data strings and,
 * after a dialog, sends the new one to the model. Reset copies the current pattern back and asks
 * the model for fresh initial data.
 */
using System;
using UnityEngine;

public class ArmyPatternDesignWin : UIScriptBehaviour
{
    /// <summary>
    /// 组成部分列表
    /// </summary>
    private UIListLayoutTiled mListContent;

    /// <summary>
    /// 家紋創建的界面
    /// </summary>
    private GameObject mPatternDesignCanvas;

    /// <summary>
    /// 设计控制
    /// </summary>
    private GameObject mDesignControler;

    /// <summary>
    /// 设计背景
    /// </summary>
    private UISprite mDesignBackground;

    /// <summary>
    /// 设计列表背景
    /// </summary>
    private UISprite mDesignListBackground;

    /// <summary>
    /// 原家纹
    /// </summary>
    private GameObject mNowPattern;

    /// <summary>
    /// 原家纹Item
    /// </summary>
    private UIPatternItemRenderer mNowPatternItemRenderer;

    /// <summary>
    /// 新家纹
    /// </summary>
    private GameObject mNewPattern;

    /// <summary>
    /// 新家纹Item
    /// </summary>
    private UIPatternItemRenderer mNewPatternItemRenderer;

    /// <summary>
    /// 类型1
    /// </summary>
    private UIToggle mToggleType1;

    /// <summary>
    /// 类型2
    /// </summary>
    private UIToggle mToggleType2;

    /// <summary>
    /// 类型3
    /// </summary>
    private UIToggle mToggleType3;

    /// <summary>
    /// 类型4
    /// </summary>
    private UIToggle mToggleType4;

    /// <summary>
    /// 确定
    /// </summary>
    private UIButton mConfirm;

    /// <summary>
    /// 重置
    /// </summary>
    private UIButton mReset;

    /// <summary>
    /// 花费数目
    /// </summary>
    private UILabel mCost;

    /// <summary>
    /// 用于获取资源的图片和道具id
    /// </summary>
    private UIAddSpriteAtLabel mAddSprite;

    /// <summary>
    /// 军团Model
    /// </summary>
    private ArmyGroupModel mModel;

    /// <summary>
    /// 是否重置
    /// </summary>
    private bool mIsReset;

    /// <summary>
    /// InitView runs first because InitEvent subscribes to the toggle and button references that
    /// InitView looks up; base.Start is called only after both, so it finds every field set.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitView()
    {
        mPatternDesignCanvas = UnityHelper.GetObject(transform, "PatternDesignCanvas");

        mDesignBackground = UnityHelper.GetSprite(mPatternDesignCanvas, "Background");
        mDesignControler = UnityHelper.GetObject(mPatternDesignCanvas, "DesignControler");
        mDesignListBackground = UnityHelper.GetSprite(mPatternDesignCanvas, "DesignList/Background");

        mNowPattern = UnityHelper.GetObject(transform, "PatternShowCanvas/NowPattern");
        mNewPattern = UnityHelper.GetObject(transform, "PatternShowCanvas/NewPattern");

        //实例化文件图片
        GameObject mPrefabFile = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");

        // Two separate instances are made from the same prefab, one for the current pattern and
        // one for the editable new pattern, so setting parts on one leaves the other unchanged.
        GameObject mNowPatternItemRendererGo = Instantiate(mPrefabFile) as GameObject;
        GameObject mNewPatternItemRendererGo = Instantiate(mPrefabFile) as GameObject;

        // Setting parent keeps the world transform, so local scale and position are set again
        // afterwards; each renderer sits 85 units below its holder's origin.
        mNowPatternItemRendererGo.transform.parent = mNowPattern.transform;
        mNowPatternItemRendererGo.transform.localScale = Vector3.one;
        mNowPatternItemRendererGo.transform.localPosition = new Vector3(0f, -85f, 0f);

        mNewPatternItemRendererGo.transform.parent = mNewPattern.transform;
        mNewPatternItemRendererGo.transform.localScale = Vector3.one;
        mNewPatternItemRendererGo.transform.localPosition = new Vector3(0f, -85f, 0f);

        mNowPatternItemRenderer = mNowPatternItemRendererGo.GetComponent<UIPatternItemRenderer>();
        mNewPatternItemRenderer = mNewPatternItemRendererGo.GetComponent<UIPatternItemRenderer>();

        mToggleType1 = UnityHelper.Get<UIToggle>(mPatternDesignCanvas, "DesignList/Top/ToggleType1");
        mToggleType2 = UnityHelper.Get<UIToggle>(mPatternDesignCanvas, "DesignList/Top/ToggleType2");
        mToggleType3 = UnityHelper.Get<UIToggle>(mPatternDesignCanvas, "DesignList/Top/ToggleType3");
        mToggleType4 = UnityHelper.Get<UIToggle>(mPatternDesignCanvas, "DesignList/Top/ToggleType4");

        UIPanel mListParent = UnityHelper.Get<UIPanel>(mPatternDesignCanvas, "DesignList/ScrollView");

        // The clip height follows the screen height: with Config.RealHeight 1136 the height is 500
        // and the centre y is -250, so the clip area spans from y 0 down to y -500 below the panel
        // origin.
        Vector4 _baseClipRegion = mListParent.baseClipRegion;
        _baseClipRegion.w = Config.RealHeight - 636;
        _baseClipRegion.y = (-_baseClipRegion.w) / 2;
        mListParent.baseClipRegion = _baseClipRegion;

        // Both backgrounds track the same screen height; for 1136 the design background is 750
        // high and the list background 522.
        mDesignBackground.height = (int) (Config.RealHeight - 386);
        mDesignListBackground.height = (int) (Config.RealHeight - 614);

        mListContent = UnityHelper.Get<UIListLayoutTiled>(mListParent, "ListContent");
        // Each cell is built from the part item renderer prefab, and a click on any cell arrives
        // in OnClickPattenPart with that cell's data.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyPatternPartItemRenderer", "ArmyGroup");
        mListContent.EventHandler = OnClickPattenPart;

        mCost = UnityHelper.GetLabel(mDesignControler, "Cost");
        // The sprite helper is looked up among the cost label's children; CommitData calls its
        // Refresh only after the cost text is in place.
        mAddSprite = mCost.GetComponentInChildren<UIAddSpriteAtLabel>();
        mConfirm = UnityHelper.GetButton(mDesignControler, "Confirm");
        mReset = UnityHelper.GetButton(mDesignControler, "Reset");
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        // mModel is set before any handler is registered, since every handler below reads it.
        mModel = ModelManager.GetModel<ArmyGroupModel>();

        EventDelegate.Add(mToggleType1.onChange, OnToggleType1);
        EventDelegate.Add(mToggleType2.onChange, OnToggleType2);
        EventDelegate.Add(mToggleType3.onChange, OnToggleType3);
        EventDelegate.Add(mToggleType4.onChange, OnToggleType4);
        EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
        EventDelegate.Add(mReset.onClick, OnClickReset);
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// 提交数据
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // mIsReset is set only by OnClickReset, so the success notice shows on the first
            // commit after a reset and the flag then clears.
            if (mIsReset)
            {
                LabelAlert.Show("重置成功");
                mIsReset = false;
            }

            // The toggles are checked in order and the first one that is on picks the collection;
            // if none is on, the list keeps its previous provider. Unlike the toggle handlers, an
            // empty collection is still assigned here.
            if (mToggleType1.value)
            {
                mListContent.DataProvider = mModel.armyPatternPartTypeListCollection1;
            }
            else if (mToggleType2.value)
            {
                mListContent.DataProvider = mModel.armyPatternPartTypeListCollection2;
            }
            else if (mToggleType3.value)
            {
                mListContent.DataProvider = mModel.armyPatternPartTypeListCollection3;
            }
            else if (mToggleType4.value)
            {
                mListContent.DataProvider = mModel.armyPatternPartTypeListCollection4;
            }

            // The cost number comes from spend_list.num of the model's initial value; the token in
            // braces stays in the text for mAddSprite.Refresh below.
            mCost.text = "消耗:{daoju_05}[ffff00]" + mModel.ArmyPatternInitValue().spend_list.num;

            // Both renderers get the same initial pattern, so right after a commit OnClickConfirm
            // reports no change until a part has been clicked.
            mNowPatternItemRenderer.Data = mModel.ArmyPatternInitValue().pattern;
            mNewPatternItemRenderer.Data = mModel.ArmyPatternInitValue().pattern;
            
            mAddSprite.Refresh();
        }
    }

    /// <summary>
    /// 创建成功的回调
    /// </summary>
    /// <param name="data"></param>
    private void OnPatternBulidSuccess(object data)
    {
    }

    /// <summary>
    /// 选择标签1
    /// </summary>
    private void OnToggleType1()
    {
        // onChange fires when a toggle turns on or off; only turning on switches the list, and an
        // empty collection is skipped so the list keeps showing the previous group.
        if (mToggleType1.value && mModel.armyPatternPartTypeListCollection1.Count > 0)
        {
            mListContent.DataProvider = mModel.armyPatternPartTypeListCollection1;
        }
    }

    /// <summary>
    /// 标签2
    /// </summary>
    private void OnToggleType2()
    {
        // Same rule as group 1: the list switches only when this toggle turns on and its
        // collection holds items.
        if (mToggleType2.value && mModel.armyPatternPartTypeListCollection2.Count > 0)
        {
            mListContent.DataProvider = mModel.armyPatternPartTypeListCollection2;
        }
    }

    /// <summary>
    /// 标签3
    /// </summary>
    private void OnToggleType3()
    {
        // Same rule for group 3.
        if (mToggleType3.value && mModel.armyPatternPartTypeListCollection3.Count > 0)
        {
            mListContent.DataProvider = mModel.armyPatternPartTypeListCollection3;
        }
    }

    /// <summary>
    /// 标签4
    /// </summary>
    private void OnToggleType4()
    {
        // Same rule for group 4.
        if (mToggleType4.value && mModel.armyPatternPartTypeListCollection4.Count > 0)
        {
            mListContent.DataProvider = mModel.armyPatternPartTypeListCollection4;
        }
    }

    /// <summary>
    /// 点击确定按钮
    /// </summary>
    private void OnClickConfirm()
    {
        // Both renderers' Data are read as strings; if they are equal, including both being null,
        // nothing is sent and a notice asks for a new choice.
        String _oldPatternString = mNowPatternItemRenderer.Data as String;
        String _newPatternString = mNewPatternItemRenderer.Data as String;

        if (_oldPatternString == _newPatternString)
        {
            LabelAlert.Show("請先選擇新的家紋內容");
            return;
        }
        else
        {
            // The dialog's answer is passed to OnConfirmPatternChange as a uint code.
            Alert.Show("確定對家紋進行更改?", String.Empty, 3u, null, OnConfirmPatternChange);
        }
    }

    private void OnConfirmPatternChange(uint type)
    {
        // Only answer code 1 sends the build request; any other code leaves the pattern unsent and
        // the window as it was.
        if (type == 1u)
        {
            // The model receives the new renderer's Data as a string; this window itself does not
            // change when the request is made.
            mModel.DoArmyPatternBuild(mNewPatternItemRenderer.Data as String);
        }
    }

    /// <summary>
    /// 点击重置按钮
    /// </summary>
    private void OnClickReset()
    {
        // The new pattern is put back to the current one at once; the flag then makes the next
        // CommitData show the success notice, and the model is asked for its initial data again.
        mNewPatternItemRenderer.Data = mNowPatternItemRenderer.Data;

        mIsReset = true;
        mModel.DoGetArmyPatternInit();
    }

    /// <summary>
    /// 点击某个组成部分更改新家纹的组成部分
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="data"></param>
    private void OnClickPattenPart(String _type, object data)
    {
        // The clicked cell's data must be an ArmyPatternPartItemValue, or the cast throws. Its
        // part_id picks which of the four collections to walk; a part_id outside 1 to 4 changes
        // nothing.
        ArmyPatternPartItemValue _part = (ArmyPatternPartItemValue) data;

        if (_part.pattern.part_id == 1)
        {
            // Every item in the group is visited: the one matching both part_id and id is selected
            // and sets that part on the new renderer, and all others are cleared. For example,
            // clicking id 3 in a group with ids 1, 2 and 3 leaves only the third selected and
            // calls SetPatternId(1, 3).
            for (Int32 i = 0; i < mModel.armyPatternPartTypeListCollection1.Count; i++)
            {
                ArmyPatternPartItemValue _compareValue = (ArmyPatternPartItemValue) mModel.armyPatternPartTypeListCollection1[i];

                if (_compareValue.pattern.part_id == _part.pattern.part_id && _compareValue.pattern.id == _part.pattern.id)
                {
                    _compareValue.isSelected = true;
                    mNewPatternItemRenderer.SetPatternId(_compareValue.pattern.part_id, _compareValue.pattern.id);
                }
                else
                {
                    _compareValue.isSelected = false;
                }
                // UpdateItem runs for every item, changed or not, so each cell redraws its
                // selection state.
                mModel.armyPatternPartTypeListCollection1.UpdateItem(_compareValue);
            }
        }
        else if (_part.pattern.part_id == 2)
        {
            // Same walk over group 2; the selections in the other groups are left as they are.
            for (Int32 j = 0; j < mModel.armyPatternPartTypeListCollection2.Count; j++)
            {
                ArmyPatternPartItemValue _compareValue = (ArmyPatternPartItemValue) mModel.armyPatternPartTypeListCollection2[j];

                if (_compareValue.pattern.part_id == _part.pattern.part_id && _compareValue.pattern.id == _part.pattern.id)
                {
                    _compareValue.isSelected = true;
                    mNewPatternItemRenderer.SetPatternId(_compareValue.pattern.part_id, _compareValue.pattern.id);
                }
                else
                {
                    _compareValue.isSelected = false;
                }
                mModel.armyPatternPartTypeListCollection2.UpdateItem(_compareValue);
            }
        }
        else if (_part.pattern.part_id == 3)
        {
            // Same walk over group 3.
            for (Int32 k = 0; k < mModel.armyPatternPartTypeListCollection3.Count; k++)
            {
                ArmyPatternPartItemValue _compareValue = (ArmyPatternPartItemValue) mModel.armyPatternPartTypeListCollection3[k];

                if (_compareValue.pattern.part_id == _part.pattern.part_id && _compareValue.pattern.id == _part.pattern.id)
                {
                    _compareValue.isSelected = true;
                    mNewPatternItemRenderer.SetPatternId(_compareValue.pattern.part_id, _compareValue.pattern.id);
                }
                else
                {
                    _compareValue.isSelected = false;
                }
                mModel.armyPatternPartTypeListCollection3.UpdateItem(_compareValue);
            }
        }
        else if (_part.pattern.part_id == 4)
        {
            // Same walk over group 4.
            for (Int32 l = 0; l < mModel.armyPatternPartTypeListCollection4.Count; l++)
            {
                ArmyPatternPartItemValue _compareValue = (ArmyPatternPartItemValue) mModel.armyPatternPartTypeListCollection4[l];

                if (_compareValue.pattern.part_id == _part.pattern.part_id && _compareValue.pattern.id == _part.pattern.id)
                {
                    _compareValue.isSelected = true;
                    mNewPatternItemRenderer.SetPatternId(_compareValue.pattern.part_id, _compareValue.pattern.id);
                }
                else
                {
                    _compareValue.isSelected = false;
                }
                mModel.armyPatternPartTypeListCollection4.UpdateItem(_compareValue);
            }
        }
    }

    /// <summary>
    /// 重置选择类型
    /// </summary>
    public void resetToggle()
    {
        // resetToggle can be called before Start has looked up the toggles; it then returns
        // without doing anything.
        if ((mToggleType1 == null) || (mToggleType2 == null) || (mToggleType3 == null) || (mToggleType4 == null))
        {
            return;
        }

        // Only toggle 1 is set; any listener on its onChange, such as OnToggleType1, then decides
        // whether the list changes.
        mToggleType1.value = true;
    }
}
