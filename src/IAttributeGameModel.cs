/// <summary>
/// An IModel contract whose screens observe its notifications; it has eight void methods, two
/// without arguments and six taking an ASObject.
/// </summary>
public interface IAttributeGameModel : IModel
{
    void DoOpenAttributeViewRequest();
    void DoOpenAttributeNatureRequest(ASObject obj);
    void DoOpenBattleViewRequest(ASObject obj);
    void DoAddAttributeRequest(ASObject obj);
    void DoResetAttributeRequest();
    void DoBattleActionRequest(ASObject obj);
    void DoGetScoreAwardRequest(ASObject obj);
    void DoGetTreasureAwardRequest(ASObject obj);
}
