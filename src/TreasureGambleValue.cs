using System.Collections.Generic;

/// <summary>
/// Reply to a gem gamble spin: the slot hit, its rewards and the refining total in actionResult.exp.
/// </summary>
public class TreasureGambleValue
{
    public ActionResult actionResult;
    public int id;
    public List<ResourceValue> listvo;
    /// <summary>
    /// Set by the client: the refining points this spin added.
    /// </summary>
    public int culianzhi;
}
