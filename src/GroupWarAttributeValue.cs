/**
 * 军团战属性信息
 */ 
public class GroupWarAttributeValue
{
    /**
     * 属性类型
     */ 
    public string type;
    /**
     * 属性值
     */ 
    public string value;
}
