/// <summary>
/// ability rank event type.
/// </summary>
public class AbilityRankEventType {

	/// <summary>
	/// The model's notification and the controller's observer must both use this name.
	/// </summary>
	public const string INIT_SUCCEED = "InitSucceed";
}
