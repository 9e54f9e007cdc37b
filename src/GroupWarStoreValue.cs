using System.Collections.Generic;

/**
 * 家族商店信息
 */ 
public class GroupWarStoreValue
{
    /**
     * 系统返回处理结果。
     */
    public ActionResult actionResult;
    /**
     * 商店列表
     */ 
    public List<SecretStoreItemValue> shopList;
    /**
     * 最近更新时间
     */ 
    public int ctime;
    /**
     * 刷新次数
     */ 
    public int fcount;
    /**
     * 最大次数
     */ 
    public int max;
}
