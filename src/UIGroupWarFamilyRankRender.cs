/*
 * Shows one family's rank row: rank number, family name, platform id in brackets, score and
 * pattern. All child widgets are looked up in Start, and CommitData fills them from a
 * GroupWarFamilyRankValue, choosing the rank's look by its number.
 */
using UnityEngine;

public class UIGroupWarFamilyRankRender : UIItemRenderer
{
    private UISprite background;

    private UISprite rankNumBg;

    private UISprite rankNum;
    
    private UILabel rankNumLabel;

    private UILabel rankName;

    private UILabel serverName;

    private UILabel progressLabel;

    private UIPatternItemRenderer mPattern;

    protected override void Start()
    {
        background = UnityHelper.GetSprite(transform, "Background");
        rankNumBg = UnityHelper.GetSprite(transform, "RankNumBg");
        rankNum = UnityHelper.GetSprite(transform, "RankNumBg/RankNum");
        rankNumLabel = UnityHelper.GetLabel(transform, "RankNumLabel");
        rankName = UnityHelper.GetLabel(transform, "UserInfo/Name");
        serverName = UnityHelper.GetLabel(transform, "UserInfo/Server");
        progressLabel = UnityHelper.GetLabel(transform, "ProgressInfo/Value");
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "Pattern");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            GroupWarFamilyRankValue value = mData as GroupWarFamilyRankValue;
            // Ranks above 3 use the plain background and show the number as text; other ranks use
            // numbered sprites, e.g. rank 2 gives rank_item_bg2 and rank_num_2.
            if (value.order_num > 3)
            {
                background.spriteName = "rank_item_bg";
                rankNumBg.gameObject.SetActive(false);
                rankNumLabel.gameObject.SetActive(true);
                rankNumLabel.text = value.order_num.ToString();
            }
            else
            {
                background.spriteName = "rank_item_bg" + value.order_num;
                rankNumBg.gameObject.SetActive(true);
                rankNumLabel.gameObject.SetActive(false);
                rankNum.spriteName = "rank_num_" + value.order_num;
            }

            // Only ranks 1 to 3 get a colour code in front of the name; other names keep the
            // label's own colour.
            if (value.order_num == 1)
            {
                rankName.text = "[ff6600]" + value.family_name;
            }
            else if (value.order_num == 2)
            {
                rankName.text = "[ff00ff]" + value.family_name;
            }
            else if (value.order_num == 3)
            {
                rankName.text = "[00ffff]" + value.family_name;
            }
            else
            {
                rankName.text = value.family_name;
            }
            serverName.text = "[" + value.platformid + "]";
            progressLabel.text = value.score.ToString();
            mPattern.Data = value.pattern;
        }
    }

}
