/*
 * Shows one battle-report row as two head renders. Each gets an ASObject with the side's hero id,
 * display name, win flag and the report's bkey. The Play button raises 'CheckReport' with the
 * report.
 */
using UnityEngine;

/// <summary>
/// 跨服战战报查看Render
/// </summary>
public class UIGroupWarRecordRender : UIItemRenderer
{
    /// <summary>
    /// 左侧Render
    /// </summary>
    UIGroupWarHeadRender mLeftHead;

    /// <summary>
    /// 右侧Render
    /// </summary>
    UIGroupWarHeadRender mRightHead;

    protected override void Start()
    {
        mLeftHead = UnityHelper.Get<UIGroupWarHeadRender>(transform, "LeftHead");
        mRightHead = UnityHelper.Get<UIGroupWarHeadRender>(transform, "RightHead");

        var playButton = UnityHelper.GetButton(transform, "Play");
        EventDelegate.Add(playButton.onClick, OnPlay);

        base.Start();
    }

    /// <summary>
    /// 点击播放
    /// </summary>
    void OnPlay()
    {
        AudioManager.PlayButtonSound();
        // Sends the whole report up after the button sound.
        eventHandler("CheckReport", mData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var value = (GroupWarReportValue)mData;

            // 左侧信息
            var color = "[ffffff]";
            var leftValue = new ASObject();
            leftValue["id"] = value.akinfo.hero_id;
            // The name is white. When the side has a family name, it is added on a second line in
            // orange brackets; e.g. 'Ann' with family 'Lions' becomes
            // '[ffffff]Ann\n[ff990e][Lions]'.
            leftValue["name"] = value.akinfo.fname == string.Empty ? color + value.akinfo.name :
                color + value.akinfo.name + "\n[ff990e][" + value.akinfo.fname + "]";
            // wside 1 marks the left side as winner and wside 2 the right, so any other value
            // marks neither.
            leftValue["win"] = value.wside == 1;
            // Both sides get the same report key under 'by'.
            leftValue["by"] = value.bkey;
            mLeftHead.Data = leftValue;
            
            // 右侧信息
            color = "[ffffff]";
            var rightValue = new ASObject();
            rightValue["id"] = value.dfinfo.hero_id;
            rightValue["name"] = value.dfinfo.fname == string.Empty ? color + value.dfinfo.name :
                color + value.dfinfo.name + "\n[ff990e][" + value.dfinfo.fname + "]";
            rightValue["win"] = value.wside == 2;
            rightValue["by"] = value.bkey;
            mRightHead.Data = rightValue;
        }
    }

    /// <summary>
    /// For a 'checkHero' event, a nonzero userid opens that player's formation popup; zero is
    /// ignored.
    /// </summary>
    void OnClickHero(string type, object data)
    {
        if (type == "checkHero")
        {
            var value = (ASObject)data;

            var userId = (int)value["userid"];

            if (userId != 0)
            {
                CheckFormationPopup.Show(userId);
            }
        }
    }
  }
