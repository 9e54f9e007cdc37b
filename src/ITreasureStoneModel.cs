/*
 * An IModel contract with a selected treasure and its flag, a gambling flag, an int CuilianZhi,
 * three list properties, a list lookup by id, and five void methods.
 */
using System.Collections.Generic;

public interface ITreasureStoneModel : IModel
{
    TreasureValue SelectedTreasure { get; }
    bool IsSelectedTreasure { get; set; }
    bool IsGambling { get; set; }
    int CuilianZhi { get; set; }
    ListCollection TreasureListCollection { get; }
    ListCollection GambleStoneList { get; }
    List<XmlGemExchange> StoreStones { get; }
    /// <summary>
    /// Unlike the list properties above, this lookup takes an id that defaults to 0.
    /// </summary>
    ListCollection TreasureStoneListCollection(int id = 0);
    void UpdateSelectedTreasure(TreasureValue data);
    void DoTreasureInsert(ASObject args);
    void DoGambleInit();
    void DoGambleStone(ASObject args);
    void DoStoneExchange(ASObject args);
}
