/// <summary>
/// 邀请数据
/// </summary>
public class CityInviteValue{
    public int user_id;
    public string nickname;
    public int wealth_id;
    public string team_id;

    
    /// <summary>
    /// Equal when all four fields match; team_id and nickname use string value equality, so two
    /// nulls match.
    /// </summary>
    public override bool Equals(object obj){
        CityInviteValue value = obj as CityInviteValue;
        if(value == null){
            return false;
        }
        return user_id == value.user_id && nickname == value.nickname && wealth_id == value.wealth_id && team_id == value.team_id;
    }
    
    /// <summary>
    /// Uses reference identity, so equal instances can yield different hash codes; do not use as
    /// keys in hashed collections expecting value equality.
    /// </summary>
    public override int GetHashCode(){
        return base.GetHashCode();
    }
}
