/// <summary>
/// Plain stat holders for heroes and awake skills. AttributeAddValue.Equals compares only hp_area,
/// attack_area, phy_def and mag_def, so instances that differ only in attack_add or def_reduce
/// count as equal. It reads value's fields directly, so value must not be null.
/// </summary>
public class AttributeAddValue{
    public int hp_area;
    public int attack_area;
    public int phy_def;
    public int mag_def;
    public int attack_add;
    public int def_reduce;

    public bool Equals(AttributeAddValue value){
        if(hp_area != value.hp_area){
            return false;
        }
        if(attack_area != value.attack_area){
            return false;
        }
        if(phy_def != value.phy_def){
            return false;
        }
        if(mag_def != value.mag_def){
            return false;
        }
        return true;
    }
    
}
public class AttributeValue{
    public float hp;//生命值
    public float damage;//伤害值
    public float phyDefend;//物理防御
    public float magDefend;//法术防御
}
public class AwakeSkillValue{
    public int id; //技能id
    public int open_lv; //技能武将开放等级
    public bool isActive;//是否开放

    public AwakeSkillValue(){}
}
