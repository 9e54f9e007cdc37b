/// <summary>
/// An IModel contract with the same shape as ISevenDayModel except for the name of its award
/// method.
/// </summary>
public interface IFestivalActivityModel : IModel
{
    SevenDayRedVO SevenDayRed { get; }
    void DoGetSevenDayInfoRequest(ASObject obj);
    void DoGetSevenFestivalAwardRequest(ASObject obj);
    void DoGetSevenFestivalRedRequest();
}
