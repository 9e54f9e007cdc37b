/*
 * Shows one report per child record render. Start sizes the grid cells so four fit in the screen
 * height minus 320 (RealHeight 1280 gives 240) and passes its event handler to every child,
 * including inactive ones. CommitData gives each report to a child and hides the children beyond
 * the list.
 */
using System.Collections.Generic;

public class UIGroupWarBattleRecordRender : UIItemRenderer
{
    private UIGroupWarRecordRender[] mRenders;

    protected override void Start()
    {

        UIGrid grid = GetComponent<UIGrid>();
        grid.cellHeight = (Config.RealHeight - 320) / 4;
        grid.repositionNow = true;
        mRenders = GetComponentsInChildren<UIGroupWarRecordRender>(true);

        for (int i = 0; i < mRenders.Length; i++)
        {
            mRenders[i].eventHandler = eventHandler;
        }
        base.Start();
    }

    protected override void CommitData()
    {
        List<GroupWarReportValue> reportList = mData as List<GroupWarReportValue>;
        for (int i = 0; i < mRenders.Length; i++)
        {
            mRenders[i].gameObject.SetActive(i < reportList.Count);
            if (i < reportList.Count)
            {
                mRenders[i].Data = reportList[i];
            }
        }
    }
}
