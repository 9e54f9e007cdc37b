/// <summary>
/// An IModel contract matching IFestivalActivityModel, except that its award request is
/// DoGetSevenDayAwardRequest.
/// </summary>
public interface ISevenDayModel : IModel
{
    SevenDayRedVO SevenDayRed { get; }
    void DoGetSevenDayInfoRequest(ASObject obj);
    void DoGetSevenDayAwardRequest(ASObject obj);
    void DoGetSevenDayRedRequest();
}
