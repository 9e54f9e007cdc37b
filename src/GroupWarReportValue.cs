/**
 * 战报信息
 */ 
public class GroupWarReportValue
{
    /**
     * 攻方英雄信息
     */ 
    public GroupWarFightValue akinfo;
    /**
     * 守方英雄信息
     */ 
    public GroupWarFightValue dfinfo;
    /**
     * 战报key
     */ 
    public string bkey;
    /**
     * 获胜阵营标识
     */ 
    public int wside;
    /**
     * 战斗回合数
     */ 
    public int dayend;
    /**
     * 本次战斗结束方式,0:全军覆没,1:撤退
     */ 
    public int wintype;
}
