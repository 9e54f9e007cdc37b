/// <summary>
/// An IModel contract exposing LuckyPlateValue Data and two void calls, each taking an ASObject.
/// </summary>
public interface ILuckyPlateModel : IModel
{
    LuckyPlateValue Data { get; }
    void DoInitialize(ASObject obj);
    void DoRollLuckyPlate(ASObject obj);
}
