/*
 * Data holder for an action result, a store item list and dfrom.
 */
using System.Collections.Generic;

public class HellStoreRefreshValue
{
    public ActionResult actionResult;
    public List<HellStoreItemValue> shopList;
    public int dfrom;
}
