/// <summary>
/// Event name the activity model raises when activity data arrives.
/// </summary>
public class CommonActivityEventType
{
	public const string GET_COMMONACTIVITY_RESULT = "GetCommonActivityResult";
}
