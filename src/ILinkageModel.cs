/// <summary>
/// An IModel contract returning a linkage cell by position and two linkage ListCollections, with
/// setup and strengthen calls by id.
/// </summary>
public interface ILinkageModel : IModel
{
    void DoInitialize();
    LinkageCellValue GetLinkageCell(int pos);
    ListCollection GetStrengthenLinkages();
    ListCollection GetBackupLinkages();
    void DoSetup(int id, int pos);
    void DoStrengthen(int id);
}
