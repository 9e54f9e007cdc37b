//点击“挑战”显示的UI，战斗前UI界面
public class AttributeGameBattleViewVO {
    public ActionResult actionResult;
    public AttributeGameBattleInfoVO info;
}
//挑战的详细数据
public class AttributeGameBattleInfoVO {
    public string nickName;
    public int level;//玩家等级
    public string family_name;//所属家族
    public int power;//双方阵法战力
    public int level_num;//鑑識心得等級
    /// <summary>
    /// 0 is the normal rule, 1 the power rule.
    /// </summary>
    public int rule;//战斗规则0正常规则，1战力规则p/2
    public int[] heroId;//双方出战人数的阵法
}
