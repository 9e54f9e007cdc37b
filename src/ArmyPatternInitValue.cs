/// <summary>
/// 阵型数据初始化封装
/// </summary>
public class ArmyPatternInitValue {
    //服务器返回的协议
    public ActionResult actionResult;
    //当前选中阵型
    public string pattern;
    //是否能否阵型转换经验
    public int can_build;
    //阵型转换经验的消耗
    public ResourceValue spend_list;

	public ArmyPatternInitValue()
	{}
}
