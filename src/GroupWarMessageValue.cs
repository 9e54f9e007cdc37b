/**
 * 最新战报return
 */
public class GroupWarMessageValue
{
    /**
     * 系统返回处理结果。
     */
    public ActionResult actionResult;
    /**
     * reportDataVO 战报列表
     */
    public string[] reportDataVO;
    /**
     * 积分情况
     */
    public GroupWarMessageSelfValue selfDataVO;
    /**
     * 积分情况
     */
    public GroupWarMessageRankValue[] topDataVO;
}
