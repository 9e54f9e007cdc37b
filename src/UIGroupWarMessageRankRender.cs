/*
 * Shows one row of the message ranking: family name with its platform id in brackets, score,
 * survivor count and nickname. All four labels are tinted according to the row's rank value.
 */
using UnityEngine;

/// <summary>
/// 跨服战信息排行Render
/// </summary>
public class UIGroupWarMessageRankRender : UIItemRenderer
{
    /// <summary>
    /// 公会名
    /// </summary>
    UILabel mFamilyName;

    /// <summary>
    /// 积分
    /// </summary>
    UILabel mScore;

    /// <summary>
    /// 生存人数
    /// </summary>
    UILabel mSurvival;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    UILabel mNickname;

    protected override void Start()
    {
        mFamilyName = UnityHelper.GetLabel(transform, "FamilyName");
        mScore = UnityHelper.GetLabel(transform, "Score");
        mSurvival = UnityHelper.GetLabel(transform, "Survival");
        mNickname = UnityHelper.GetLabel(transform, "Nickname");

        base.Start();
    }

    protected override void CommitData()
    {
        var value = mData as GroupWarMessageRankValue;
        // A null or differently typed mData leaves the labels unchanged.
        if (value != null)
        {
            // e.g. family 'Lions' on platform 12 shows as 'Lions [12]'.
            mFamilyName.text = value.family_name + " [" + value.platformid + "]";
            mScore.text = value.score.ToString();
            mSurvival.text = value.cur_num.ToString();
            mNickname.text = value.nickname;

            //判断自己列表颜色
            if (value.rank == 0)
            {
                // Rank 0 tints the whole row red.
                mFamilyName.color = Color.red; 
                mScore.color = Color.red;
                mSurvival.color = Color.red;
                mNickname.color = Color.red;
            }
            else if (value.rank == 1 || value.rank == 2)
            {
                // Ranks 1 and 2 share orange (1, 0.3, 0).
                Color color = new Color(1, 0.3f, 0); 
                mFamilyName.color = color;
                mScore.color = color;
                mSurvival.color = color;
                mNickname.color = color;
            }
            else
            {
                // Any other rank is white. Each branch sets all four labels, so no label keeps a
                // color from an earlier CommitData on this object.
                mFamilyName.color = Color.white; 
                mScore.color = Color.white;
                mSurvival.color = Color.white;
                mNickname.color = Color.white;
            }
        }
    }
 }
