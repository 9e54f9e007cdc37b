/// <summary>
/// armyGroup模块中可navigation更新红点，封装可将此红点赋值给下级面板的value
/// type：根据获取的主界面红点按钮值第一个值
/// state：根据btn中（type,isShow）中isShow的值
/// </summary>
public class ArmyNavigationUpdateFlagValue  {
    /// <summary>
    /// 主界面不同红点类型字段
    /// </summary>
    public string type;
    /// <summary>
    /// 主界面不同红点类型的值，根据红点类型传递不同红点值
    /// </summary>
    public int state;

	public ArmyNavigationUpdateFlagValue()
	{}
}
