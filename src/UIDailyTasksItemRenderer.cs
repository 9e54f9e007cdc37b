/*
 * Renders one daily task row. CommitData looks up the XmlEveryday config by the task id, fills in
 * the description, activity points and progress, then picks which of the go button, claim button,
 * level label or completed stamp is visible. A goods renderer is instantiated once in Start and,
 * when the config asks for it, bound to the first reward parsed from minor_reward. Go sends
 * "Jump_module" with the config, and claim sends "Receive_awards" with the task value, to the
 * list's eventHandler.
 */
using UnityEngine;

/// <summary>
/// 日常任务
/// </summary>
public class UIDailyTasksItemRenderer : UIItemRenderer
{
    private Transform mTextCanvas;
    private Transform mCenter;              //中心容器
    private UILabel mInfoLabel;             //任务描述
    private UILabel mVitalityLabel;         //活跃度
    private UILabel mOpenLabel;             //开启等级
    private UILabel mCompleteLabel;         //完成进度
    private UIButton mGoBtn;                //前往
    private UIButton mReceiveBtn;           //领取
    private UISprite mCarryout;             //已完成
    private UIGoodsItemRenderer mGoods;       //道具

    protected override void Start()
    {
        mCenter = UnityHelper.Get<Transform>(transform, "Center");
        mTextCanvas = UnityHelper.Get<Transform>(mCenter, "TextCanvas");
        mInfoLabel = UnityHelper.GetLabel(mTextCanvas, "InfoLabel");
        mVitalityLabel = UnityHelper.GetLabel(mCenter, "VitalityLabel");
        mOpenLabel = UnityHelper.GetLabel(mCenter, "OpenLabel");
        mCompleteLabel = UnityHelper.GetLabel(mCenter, "CompleteLabel");
        mGoBtn = UnityHelper.GetButton(mCenter, "GoBtn");
        mReceiveBtn = UnityHelper.GetButton(mCenter, "ReceiveBtn");
        mCarryout = UnityHelper.GetSprite(mCenter, "Carryout");
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
        // Created once per row at a fixed local position and reused every time the row is rebound.
        GameObject game = Instantiate(item) as GameObject;
        game.transform.parent = transform;
        game.transform.localPosition = new Vector3(-230, -70, 1);
        game.transform.localScale = Vector3.one;
        mGoods = game.GetComponent<UIGoodsItemRenderer>();
        base.Start();
        EventDelegate.Add(mGoBtn.onClick, OnGo);
        EventDelegate.Add(mReceiveBtn.onClick, OnReceive);
        mGoods.eventHandler = OnClickItem;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List_taskValue valu = mData as List_taskValue;
            XmlEveryday xml = XmlModel.Get<XmlEveryday>(valu.id);
            mInfoLabel.text = "[580e00]" + xml.mission_info + "[-]";
            mVitalityLabel.text = "[FFFF00]" + xml.main_reward + "點活躍度[-]";
            // Progress reads as the value's num over the config's mission_limit, for example 3/5.
            mCompleteLabel.text = "[663300]進度:[-][000000]" + valu.num + "/" + xml.mission_limit + "[-]";
            // Below level_limit only the opening-level label is visible, whatever the task's
            // finish state.
            if (GlobalModel.GetUser().level < xml.level_limit)  //是否大于开启等级
            {
                mGoBtn.gameObject.SetActive(false);
                mReceiveBtn.gameObject.SetActive(false);
                mOpenLabel.gameObject.SetActive(true);
                mCarryout.gameObject.SetActive(false);
                mOpenLabel.text = "[fa0202]" + xml.level_limit + "級開啟[-]";

            }
            else
            {
                // finish 0 shows go, 1 shows claim and 2 shows the completed stamp; any other
                // value leaves the visibility from the previous binding unchanged.
                switch (valu.finish)  //判断是前往或领取或已完成
                {
                    case 0:    //前往
                        mGoBtn.gameObject.SetActive(true);
                        mReceiveBtn.gameObject.SetActive(false);
                        mOpenLabel.gameObject.SetActive(false);
                        mCarryout.gameObject.SetActive(false);
                        break;
                    case 1:   //领取
                        mGoBtn.gameObject.SetActive(false);
                        mReceiveBtn.gameObject.SetActive(true);
                        mOpenLabel.gameObject.SetActive(false);
                        mReceiveBtn.isEnabled = true;
                       
                        mCarryout.gameObject.SetActive(false);
                        break;
                    case 2:    //已完成
                        mGoBtn.gameObject.SetActive(false);
                        mReceiveBtn.gameObject.SetActive(false);
                        mOpenLabel.gameObject.SetActive(false);
                        mReceiveBtn.isEnabled = false;
                        mCarryout.gameObject.SetActive(true);
                    
                        // showAni 1 plays a 0.2 second shrink from 2.5 times size to normal once,
                        // then clears the flag so that rebinding the same value does not replay
                        // it.
                        if (valu.showAni == 1)
                        {
                            mCarryout.transform.localScale = Vector3.one*2.5f;
                            TweenScale.Begin(mCarryout.gameObject,0.2f,Vector3.one);
                            valu.showAni = 0;
                        }
                        else
                        {
                            mCarryout.transform.localScale = Vector3.one;
                        }

                        break;
                }
            }
          // Only show_minor 1 moves mCenter and binds the first reward; otherwise neither is
          // touched here.
          if (xml.show_minor == 1)   //是否显示物品
            {
                mCenter.localPosition = Vector3.one;
                mGoods.Data = GetRewardList(xml.minor_reward)[0];
            
            }
            base.CommitData();
        }
    }

    private void OnGo()  //前往
    {
        AudioManager.PlayButtonSound();
        List_taskValue valu = mData as List_taskValue;
        XmlEveryday xml = XmlModel.Get<XmlEveryday>(valu.id);
        eventHandler("Jump_module", xml);
    }

    private void OnReceive()   //领取
    {
        AudioManager.PlayButtonSound();
        List_taskValue valu = mData as List_taskValue;
        eventHandler("Receive_awards", valu);

    }

    /// <summary>
    /// Parses entries separated by '|', each holding "bid,id,num". For example, "1,1001,5|2,0,100"
    /// gives two rewards, the first with bid 1, id 1001 and num 5. int.Parse throws on a
    /// non-numeric field, and fewer than three fields index past the array.
    /// </summary>
    private ListCollection GetRewardList(string listStr)
    {
        string[] args = listStr.Split('|');
        ListCollection list = new ListCollection();
        for (int i = 0; i < args.Length; i++)
        {
            string[] str = args[i].Split(',');
            ResourceValue reward = new ResourceValue();
            reward.id = int.Parse(str[1]);
            reward.num = int.Parse(str[2]);
            reward.bid = int.Parse(str[0]);
            // The list keeps the converted values in the order they appear in the string, so [0]
            // in CommitData is the first entry.
            list.Add(reward.ToValueByBID());
        }
        return list;
    }

    private void OnClickItem(string type, object data)   //显示物品名称
    {
        // Only a goods click that carries data opens the item display.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }


}
