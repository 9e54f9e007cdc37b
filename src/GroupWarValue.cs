/**
 * 军团战信息
 */ 
public class GroupWarValue
{
    /**
     * 报名标示 1:可报名属性
     */ 
    public int sign_flag;
    /**
     * 最后更新时间
     */ 
    public int ctime;
    /**
     * 可否跳过战斗。1：不可跳过、0：可跳过
     */ 
    public int passhow;
    /**
     * 报名人数
     */ 
    public int join_num;
    /**
     * 出兵轮数
     */ 
    public int[] round;
    /**
     * 家族等级折扣-家族等级
     */ 
    public int nlv;
    /**
     * 家族等级折扣-持续天数
     */ 
    public int nday;
    /**
     * 战区信息
     */ 
    public GroupWarShowinfoValue showinfo;
}
