/*
 * Info panel: Start puts a fixed multi-line numbered rules text into its label, and the close
 * button hides the panel.
 */
using UnityEngine;

public class AwakeExplainCanvas : UIScriptBehaviour
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.家族戰在每天20:00舉行。" +
		                "\n" +
						"2.報名時間：當天的00:00-20:00" +
                        "\n" +
                        "3.只要參加家族戰，即可獲得一份參與獎勵。" +
                        "\n" +
                        "3. 家族戰參加家族必須多於2個，否則當天的家族戰取消。" +
		                "\n" + 
		                "4.家族戰將以隨機2人一組的方式進行匹配，匹配至同組的雙方進行對抗。" + 
                        "\n" +
                        "5.同組對抗中，獲勝的一方可為自己的家族贏取1點積分並進入下一輪匹配，而失敗的一方將退出本場家族戰。" +
                        "\n" +
                        "6..家族戰過程中，勝者在上一場戰鬥中損失的血量不會恢復。" +
                        "\n" +
                        "7.當場只剩下1個家族的玩家時，家族戰結束並開始統計各個家族的累計積分，積分最高的家族獲勝。" +
                        "\n" +
                        "8.如果出現相同積分的家族，則優先排名先達到最高積分的家族。";
        mLblDesc.MakePixelPerfect();
        base.Start();
    }

    void OnClickClose()
    {
        // Plays the shared button sound, then deactivates the panel instead of destroying it, so
        // it can be shown again.
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
