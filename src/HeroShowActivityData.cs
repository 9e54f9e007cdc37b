/*
 * Data shapes for the hero-show activity: the server's status and award reply, and that reply
 * paired with a list of resources to display.
 */
using System.Collections.Generic;

public class HeroShowActivityRewardVO
{
    public HeroShowOnlineVO heroShowOnlineVO;
    public List<ResourceValue> listRes;
}

public class HeroShowOnlineVO
{
    public ActionResult actionResult;
    public int cget;
    public int ctime;
    public List<ResourceValue> awardvo;
}
