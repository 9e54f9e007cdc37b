
/// <summary>
/// Plain data holder; its empty constructor leaves all three fields null until they are filled in.
/// </summary>
public class ArmyGroupActivityValue {
    //[last]服务器返回的协议
    public ActionResult actionResult;
    //活动开启（存放显示的按钮类型 ）
    public object[] listInfo;
    //守护家族第一次赠与标识
    public object[] opens;
	public ArmyGroupActivityValue () {
	}
}
