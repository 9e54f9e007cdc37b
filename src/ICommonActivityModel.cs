/// <summary>
/// An IModel contract with a single void method that takes an ASObject.
/// </summary>
public interface ICommonActivityModel : IModel
{
    void DoGetCommonActivityRequest(ASObject obj);
}
