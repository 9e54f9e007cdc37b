/**
 * 报名统计信息
 */ 
public class GroupWarSigndataValue
{
    /**
     * 类型
     */ 
    public int signf;
    /**
     * 报名信息
     */ 
    public GroupWarSigninfoValue[] signInfo;
}
