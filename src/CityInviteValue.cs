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
    /// Combines all four fields, so instances that are equal under Equals yield the same hash
    /// code.
    /// </summary>
    public override int GetHashCode(){
        unchecked{
            int hash = 17;
            hash = hash * 31 + user_id;
            hash = hash * 31 + (nickname == null ? 0 : nickname.GetHashCode());
            hash = hash * 31 + wealth_id;
            hash = hash * 31 + (team_id == null ? 0 : team_id.GetHashCode());
            return hash;
        }
    }
}
