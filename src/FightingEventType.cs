/// <summary>
/// Event names for campaign battle results.
/// </summary>
public class FightingEventType
{
    public const string FIGHTING_INIT_RESULT = "FightingInitResult";		//初始化战斗结果

    public const string FIGHTING_ADD_RESULT = "FightingAddResult";		//追击地方武将战斗结果

    public const string FIGHTING_MAIL_INFO_RESULT = "FightingMailInfoResult";   //从邮件进入战斗数据

    /// <summary>
    /// This value is in lowercase_underscore form, while its siblings use PascalCase. Listeners
    /// must match the exact form.
    /// </summary>
    public const string FIGHTING_AUTO_RESULT = "fighting_auto_result";   //战役自动战斗成功
    
}
