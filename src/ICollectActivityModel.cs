/*
 * An IModel contract that mixes write-only flags, the selected handbook's id and type, four void
 * actions, and three lookups that build lists by type or id.
 */
using System.Collections.Generic;

public interface ICollectActivityModel : IModel
{
    /// <summary>
    /// These flags can only be set through this contract; nothing here reads them back.
    /// </summary>
    bool AfterHandbookActivating { set; }
    bool IsOpenHandbookDetail { set; }
    bool IsUpdateActivateNumber { set; }
    int SelectedHandbookId { get; set; }
    int SelectedHandbookType { get; set; }
    void DoOpenCollectHandbook();
    void DoOpenCollectHandbookDetail();
    void DoGetAttributeAdd();
    void DoHandbookActivating(ASObject args);
    ListCollection GetListAchievementByType(int type, int id);
    ListCollection GetListHandbookCellByType(int id);
    List<CollectHandbookOpenItemValue> GetCollectHandbookOpenItemValueByType(int type);
}
