/*
 * Defines the event names that the evolution screens use and the model contract behind them. The
 * contract covers the shop data, the treasure lists, and the evolve, open-store, buy and refresh
 * actions. The store view listens for OPEN_STORE_SUCCEED. Renderers raise
 * CHOOSE_TREASURE_EVOLUATION, CLICK_BUY and SELECT_REWARD toward their owners.
 */
using UnityEngine;

public class TreasureEvoluationBaseValue
{
}

public class TreasureEvoluationEventType
{
    public const string INIT_SUCCEED = "InitSucceed";
    public const string CHOOSE_TREASURE_EVOLUATION = "ChooseTreasureEvoluation";
    public const string TREASURE_EVOLUATION_SUCCEED = "TreasureEvoluationSuccees";
    public const string TREASURE_EVOLUATION_FAILED = "TREASURE_EVOLUATION_FAILED";
    public const string TREASURE_EVOLUATION_TRUE_FAILED = "TREASURE_EVOLUATION_TRUE_FAILED";
    public const string OPEN_STORE_SUCCEED = "OPEN_STORE_SUCCEED";
    public const string BUY_STORE_ITEM_SUCCEED = "BUY_STORE_ITEM_SUCCEED";
    public const string REFRESH_STORE_ITEM_SUCCEED = "REFRESH_STORE_ITEM_SUCCEED";
    public const string CLICK_BUY = "CLICK_BUY";
    public const string SELECT_REWARD = "SELECT_REWARD";
}

public interface ITreasureEvoluationModel : IModel
{
    TreasureEvoluationStoreValue StoreValue { get; }
    /// <summary>
    /// The list that the store view copies into its item renderers slot by slot.
    /// </summary>
    ListCollection StoreItemCollection { get; }
    ListCollection TreasureEvoluationListCollection { get; }
    ListCollection EvoluationTargetListCollection { get; }
    ListCollection EvoluationFailedList(int EvoluationType);
    void UpdateSelected(TreasureEvoluationStoreItemValue value);
    void DoTreasureEvoluation(ASObject data);
    void DoOpenStore();
    void DoBuyStoreItem(int sid, int id);
    void DoRefreshStore(int from = 0);
}
