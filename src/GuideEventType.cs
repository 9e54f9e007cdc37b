/// <summary>
/// Sent by the tutorial to run a step's action.
/// </summary>
public class GuideEventType
{
    public const string EXECUTE_ACTION = "ExecuteAction";       // 执行Action
}
