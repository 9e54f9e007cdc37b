/*
 * Shows the state of the current run: floor, stars earned and left, lives, how many levels remain
 * before the next bonus and the next settlement, a list of difficulty choices, and four attribute
 * labels. Start lays these out relative to Config.RealHeight and wires the reset, auto and
 * list-item handlers. CommitData rebuilds everything from the HellBattleVO in mData and the
 * XmlHellArmy config rows. Picking a list item sends the start request with its type_level. Reset
 * asks for confirmation first, and auto requests the pass-three run.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
/************************************************************************
 * FileName:        HellBattleCopyController.cs
 * ClassName:       HellBattleCopyController,
 *                  
 * Description:     地狱试炼上次挑战关卡界面
 *                 
 ***********************************************************************/
public class HellBattleCopyController : UIScriptBehaviour
{
    /// <summary>
    /// 上次闯关到达关数
    /// </summary>
    private UILabel mLblCopy;
    /// <summary>
    /// 总星数
    /// </summary>
    private UILabel mLblSum;
    /// <summary>
    /// 剩余星数
    /// </summary>
    private UILabel mLblLeft;
    /// <summary>
    /// 通关奖励
    /// </summary>
    private UILabel mLblReward;
    /// <summary>
    /// 临时属性加成
    /// </summary>
    private UILabel mLblNature;
    /// <summary>
    /// 上次闯关开始时间
    /// </summary>
    private UILabel mLblDesc;
    /// <summary>
    /// 临时属性加成Grid
    /// </summary>
    private UIGrid mGrid;
    /// <summary>
    /// 临时属性加成容器
    /// </summary>
    private List<GameObject> mGameObj;
    /// <summary>
    /// 滚动条
    /// </summary>
    private UIPanel mPnlReward;
    /// <summary>
    /// 滚动条包含的列表
    /// </summary>
    private UIListContent mListContent;
    private ListCollection mListCollection;
    /// <summary>
    /// 生命值标志
    /// </summary>
    private UISprite[] mLife;
    /// <summary>
    /// 重置按钮
    /// </summary>
    private UIButton mBtnRes;
    private UIButton mBtnAuto;
    /// <summary>
    /// 延迟加载
    /// </summary>
    protected override void Start()
    {
        UILabel labelTitle = UnityHelper.GetLabel(transform, "Canvas/LabelTittle");
        labelTitle.text = "[f8e406]闖關狀態";
        labelTitle.MakePixelPerfect();


        this.mLblCopy = UnityHelper.GetLabel(transform, "CopyCanvas/Tittle/LabelCopy");
        this.mLblCopy.text = string.Empty;

        UILabel labelSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum");
        labelSum.text = "[f8e406]共得";
        labelSum.MakePixelPerfect();
        this.mLblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum/Sprite/Label");
        this.mLblSum.text = string.Empty;

        UILabel labelLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft");
        labelLeft.text = "[f8e406]剩餘";
        labelLeft.MakePixelPerfect();
        this.mLblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft/Sprite/Label");
        this.mLblLeft.text = string.Empty;

        this.mLblReward = UnityHelper.GetLabel(transform, "Canvas/LabelReward");
        this.mLblReward.text = string.Empty;
        this.mLblNature = UnityHelper.GetLabel(transform, "Canvas/LabelNature");
        this.mLblNature.text = string.Empty;

        this.mGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Grid");

        UISprite canvas = UnityHelper.GetSprite(transform, "Canvas");
        // The y value works out to -140, the same offset the buff panel uses.
        canvas.transform.localPosition = new Vector3(0, (-0) / 2 - 130 - 10); //配合Loading界面的LOGO

        UISprite copyCanvas = UnityHelper.GetSprite(transform, "CopyCanvas");
        // Placed under the canvas: with canvas height 200, y = -140 - 200 - 75 = -415.
        copyCanvas.transform.localPosition = new Vector3(0, (canvas.transform.localPosition.y - canvas.height - 75) - 0);
        // Short screens lose a further 43: RealHeight 1136 gives (1136 - 170) / 2 = 483, while 900
        // gives 365 - 43 = 322.
        if (Config.RealHeight < 960)
        {
            copyCanvas.height = ((int)Config.RealHeight - 50 - 120) / 2 - 43;
        }
        else
        {
            copyCanvas.height = ((int)Config.RealHeight - 50 - 120) / 2;
        }
        this.mPnlReward = UnityHelper.Get<UIPanel>(transform, "CopyCanvas/ScrollView");
        Vector4 vec4 = this.mPnlReward.baseClipRegion;
        // The clip height is the canvas height minus 50, e.g. 483 gives 433. A centre y of -433/2
        // puts the clip's top edge at the panel origin.
        vec4.w = copyCanvas.height - 50;
        vec4.y = -vec4.w / 2;
        this.mPnlReward.baseClipRegion = vec4;
        mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 30);
        this.mListContent = this.mPnlReward.GetComponentInChildren<UIListContent>();
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleCopyIremRenderer", "HellBattle");
        this.mListContent.itemSize = 130;
        this.mListContent.childrenCount = 3;
        mListContent.eventHandler = OnClickItem;
        this.mListCollection = new ListCollection();

        this.mGameObj = new List<GameObject>();
        Transform transRes = UnityHelper.Get<Transform>(transform, "Border");
        transRes.localPosition = new Vector3(0, -90);
        GameObject temp = UnityHelper.GetObject(transRes, "Label/Grid");
        // Passing true also finds inactive sprites. All life sprites start hidden, and CommitData
        // turns on as many as vo.relive.
        mLife = temp.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < mLife.Length; i++)
        {
            mLife[i].gameObject.SetActive(false);
        }
        mBtnRes = UnityHelper.GetButton(transRes, "Btn");
        EventDelegate.Add(mBtnRes.onClick, OnClickRes);
        mLblDesc = UnityHelper.GetLabel(transRes, "LabelDesc");

        mBtnAuto = UnityHelper.GetButton(copyCanvas, "BtnAuto");
        // Keeps the prefab's x and only sets y to 38.
        mBtnAuto.transform.localPosition = new Vector3(mBtnAuto.transform.localPosition.x, 38);
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);

        base.Start();
    }
    private void OnClickAuto()
    {
        HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
        model.DoGetPassThree();
    }
    private void OnClickItem(string type, object data)
    {
        if (type == HellBattleCopyItemRenderer.OnClick)
        {
            HellBattleCopyVO value = (HellBattleCopyVO)data;
            ASObject sendata = new ASObject();
            sendata["type_level"] = value.type_level;
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            model.DoStartBreakHellRequest(sendata);
            HellBattleVO vo = (HellBattleVO)mData;
            // Records which hell the started level belongs to; mData must be a HellBattleVO.
            model.HellId = vo.hell_id;
        }
    }
    private void OnClickRes()
    {
        Alert.Show("重置將立即結束本次挑戰，你決定要重置嗎？", string.Empty, Alert.ALERT_TYPE.BTN_YES_NO,
            null,OnClickResYes);
    }
    private void OnClickResYes(uint detail)
    {
        if (detail == (uint)AlertResult.YES)
        {
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            // The reset request is sent only when the player confirms with Yes.
            model.DoResetHellStatusRequest();
        }
    }
    protected override void CommitData()
    {
        HellBattleVO vo = (HellBattleVO)mData;
        // army is the row for the current hell_id, and ten holds every row, whose last entry is
        // taken as the highest id.
        XmlHellArmy army = XmlModel.Get<XmlHellArmy>(vo.hell_id);
        List<XmlHellArmy> ten = XmlModel.GetAll<XmlHellArmy>();
        int totalRewardNum = 0;
        int bonusBuff = 0;
        for (int i = 0; i < ten.Count; i++)
        {
            // Counts rows from the current id onward, including the first row whose hell_level
            // starts with Bonus. For example, if row 5 is current and row 6 is Bonus, bonusBuff =
            // 2. At the last id nothing is counted, and with no Bonus ahead every remaining row is
            // counted.
            if (ten[ten.Count - 1].id > army.id && army.id + i <= ten[ten.Count - 1].id)
            {
                string str = XmlModel.Get<XmlHellArmy>(army.id + i).hell_level;
                string[] strArray = str.Split(',');
                bonusBuff++;
                if (int.Parse(strArray[0]) == (int)HellBattlePlayType.Bonus)
                {
                    break;
                }
            }
        }
        for (int i = 0; i < ten.Count; i++)
        {
            // Same walk as above, but it stops at the first row whose first field is Settlement,
            // or whose second field is Settlement when there are exactly two fields.
            if (ten[ten.Count - 1].id > army.id && army.id + i <= ten[ten.Count - 1].id)
            {
                string str = XmlModel.Get<XmlHellArmy>(army.id + i).hell_level;
                string[] strArray = str.Split(',');
                totalRewardNum++;
                if (strArray.Length == 2 && int.Parse(strArray[1]) == (int)HellBattlePlayType.Settlement)
                {
                    break;
                }
                if (int.Parse(strArray[0]) == (int)HellBattlePlayType.Settlement)
                {
                    break;
                }
            }
        }
        this.mLblReward.text = "[01fd30]再過" + totalRewardNum + "關結算獎勵";
        this.mLblReward.MakePixelPerfect();
        this.mLblNature.text = "[01fd30]再過" + bonusBuff + "關加成屬性";
        this.mLblNature.MakePixelPerfect();

        //奖品列表
        List<HellBattleCopyVO> catalog = new List<HellBattleCopyVO>();
        // Builds one entry per hell_difficulty_ string of the form name,star. type_level is the
        // 1-based index, e.g. the third string gives type_level 3.
        for (int i = 0; i < (int)army.hell_difficulty_.Length; i++)
        {
            HellBattleCopyVO cvo = new HellBattleCopyVO();
            cvo.hell_id = vo.hell_id;
            cvo.type_level = i + 1;
            cvo.hell_head = army.hell_head;
            string[] diff = army.hell_difficulty_[i].Split(',');
            cvo.name = diff[0];
            cvo.star = int.Parse(diff[1]);
            cvo.worth_coin = army.worth_coin;
            cvo.boss_ID = army.boss_ID;
            catalog.Add(cvo);
        }
        // The order is reversed for display, but each entry keeps the type_level from its original
        // position.
        catalog.Reverse();
        this.mListCollection.Clear();
        foreach (HellBattleCopyVO temp in catalog)
        {
            this.mListCollection.Add(temp);
        }
        this.mListContent.DataProvider = this.mListCollection;
        // floor is 0-based in the data, so floor 0 shows as level 1.
        this.mLblCopy.text = "[f8e406]第[ffffff]" + (vo.floor + 1) + "[f8e406]關"; this.mLblCopy.MakePixelPerfect();
        this.mLblSum.text = "[f8e406]" + vo.total_star.ToString(); this.mLblSum.MakePixelPerfect();
        // The remaining-stars label shows consume_star.
        this.mLblLeft.text = "[f8e406]" + vo.consume_star.ToString(); this.mLblLeft.MakePixelPerfect();
        //属性
        for (int i = 0; i < mGameObj.Count; i++)
        {
            GameObject.Destroy(mGameObj[i].gameObject);
        }
        mGameObj.Clear();
        for (int i = 0; i < 4; i++)
        {
            GameObject prefab = AssetManager.LoadAtModule("HellBattleLabel", "HellBattle");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            HellBattleLabel item = go.GetComponent<HellBattleLabel>();
            //根据i来控制属性
            HellBattleProperty data = new HellBattleProperty();
            // Slots 0 to 3 hold attribute types 11, 12, 16 and 17, the same ids the buff renderer
            // looks up.
            if (i == 0)
            { data.type = 11; }
            if (i == 1)
            { data.type = 12; }
            if (i == 2)
            { data.type = 16; }
            if (i == 3)
            { data.type = 17; }
            // A type missing from vo.property keeps value at its default. If the type appears
            // several times, the last match wins.
            for (int j = 0; j < vo.property.Count; j++)
            {
                if (vo.property[j].type == data.type)
                {
                    data.value = vo.property[j].value;
                }
            }
            item.Data = data;
            mGameObj.Add(go);
        }

        mGrid.repositionNow = true;

        //判断赘余生命值
        for (int i = 0; i < mLife.Length; i++)
        {
            mLife[i].gameObject.SetActive(false);
        }
        // relive counts into mLife, so it must not exceed the number of life sprites found in
        // Start.
        for (int i = 0; i < vo.relive; i++)
        {
            mLife[i].gameObject.SetActive(true);
        }
        mLblDesc.text = "[01fd30]本次闖關開始時間：" + vo.break_start_time; 
        mLblDesc.MakePixelPerfect();
    }
}
