using System.Collections.Generic;

/**
 * 军团战增益信息
 */ 
public class GroupWarAdditionValue
{
    /**
     * 某排名加成
     */ 
    public int order_num;
    /**
     * 具体的属性信息
     */ 
    public List<GroupWarAttributeValue> listvo;
}
