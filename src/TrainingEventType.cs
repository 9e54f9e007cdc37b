/// <summary>
/// Event names for the daily training entries. Each one sends the player to a different module.
/// </summary>
public class TrainingEventType
{
    public const string TRAINING_GHOST = "training_ghost";		// 神通每日训练

    public const string TRAINING_FATE = "training_fate";		// 占卜每日训练

    public const string TRAINING_DAOHENG = "training_daoheng";		// 道行争夺每日训练

    public const string TRAINING_TUJIAN = "training_tujian";		// 每日试炼之图鉴

    public const string TRAINING_HELLBATTLE = "training_hellbattle";		// 每日试炼之地狱之门

    public const string TRAINING_FIGHTING = "training_fighting";		// 每日试炼之战役
}
