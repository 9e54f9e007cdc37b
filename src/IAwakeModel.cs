/// <summary>
/// An IModel contract with a readable and writable HeroTid and seven void methods, each taking an
/// ASObject of arguments.
/// </summary>
public interface IAwakeModel : IModel
{
    int HeroTid { get; set; }
    void DoAddAwakenHeroRequest(ASObject obj);
    void DoDressAwakenItemRequest(ASObject obj);
    void DoBuyDressAwakenItem(ASObject obj);
    void DoMeltingAwakenItemRequest(ASObject obj);
    void DoWashAwakenSkillRequest(ASObject obj);
    void DoReplaceAwakenSkillRequest(ASObject obj);
    void DoHeroAwakenRequest(ASObject obj);
}
