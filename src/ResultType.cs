/// <summary>
/// ActionResult.result values.
/// </summary>
public enum ResultType
{
    SUCCESS = 1
}
