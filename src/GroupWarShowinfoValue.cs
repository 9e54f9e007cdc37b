public class GroupWarShowinfoValue
{
    public int sid;             // 战区id
    /// <summary>
    /// Only flags 0 to 5 have a defined map.
    /// </summary>
    public int flag;            // 地图类型。 0:当前无地图显示 、1：战争观察报名地图、2：战争观察期间地图、3:战争观察报名开始到战争观察期间的过渡地图 、4：战区开始战斗地图、5：战区结算（排名）地图
    public int ctime;           // 当前时间
    /// <summary>
    /// 0 means no city is in a fight.
    /// </summary>
    public int cfight;          // 处于战斗状态下的城池编号，0:当前无城池处于争霸状态 其它值：城池编号
}
