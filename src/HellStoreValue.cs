/*
 * Open-store data; ctime seeds the view's countdown, and fcount above zero changes the refresh
 * text.
 */
using System.Collections.Generic;

public class HellStoreValue
{
    public ActionResult actionResult;
    public List<HellStoreItemValue> shopList;
    public int ctime;
    public int fcount;
    public int max;
}
