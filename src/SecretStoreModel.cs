/*
 * Holds the secret store state and sends and receives its socket messages. The constructor
 * registers callbacks for open, buy and refresh under message group 22. The Do methods push the
 * matching requests. A successful open stores the parsed SecretStoreValue and notifies observers.
 * Buy and refresh successes both request a fresh open, so observers are repainted from new data.
 */
using System.Collections.Generic;

public class SecretStoreModel : Model
{
    private SocketManager mSocketManager;
    /// <summary>
    /// Rebuilt on each GetStoreItemListCollection call. The buy callback updates the selected item
    /// in it.
    /// </summary>
    private ListCollection mSecretStoreItemCollection;
    public SecretStoreValue secretStoreValue;
    public SecretStoreItemValue selectedItem;

    public SecretStoreModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(22, 5, OnOpenSecretStoreCallback, true);
        mSocketManager.RegisterCallback(22, 6, OnBuySecretStoreItemCallback, true);
        mSocketManager.RegisterCallback(22, 7, OnRefreshSecretStoreItemCallback, true);
    }

    private void OnOpenSecretStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"])) {
            secretStoreValue = ObjectHelper.Get<SecretStoreValue>(response);
            NotifyAnObserver("open_secret_store_succeed");
        }
    }

    private void OnBuySecretStoreItemCallback(ASObject response, ASObject request)
    {
        // Unlike the open and refresh callbacks, this check receives the whole response rather
        // than its "actionResult" entry.
        if (ActionResult.Check(response)) {
            if (selectedItem != null) {
                // Setting has to 1 disables the item's buy button when it is next committed.
                selectedItem.has = 1;
                mSecretStoreItemCollection.UpdateItem(selectedItem);
            }
            DoOpenSecretStore();
            LabelAlert.Show("兌換成功!");
            NotifyAnObserver("buy_secret_store_item_succeed");
        }
    }

    private void OnRefreshSecretStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"])) {
            DoOpenSecretStore();
            LabelAlert.Show("重新整理成功!");
        }
    }

    public ListCollection GetStoreItemListCollection()
    {
        // Returns null until the first successful open has set secretStoreValue.
        if (secretStoreValue == null) return null;
        if (mSecretStoreItemCollection != null) {
            // The previous collection is emptied and replaced, so callers holding it see it
            // cleared.
            mSecretStoreItemCollection.Clear();
            mSecretStoreItemCollection = null;
        }
        List<SecretStoreItemValue> values = secretStoreValue.shopList;
        mSecretStoreItemCollection = new ListCollection();
        for (int i = 0; i < values.Count; i++) {
            mSecretStoreItemCollection.Add(values[i]);
        }
        return mSecretStoreItemCollection;
    }

    public void DoOpenSecretStore()
    {
        mSocketManager.PushMessage(22, 5);
    }

    public void UpdateSelected(SecretStoreItemValue value)
    {
        if (selectedItem != value) {
            selectedItem = value;
        }
    }

    public void DoBuySecretStoreItem(int sid, int id)
    {
        ASObject value = new ASObject();
        value["sid"] = sid;
        value["id"] = id;
        mSocketManager.PushMessage(22, 6, value);
    }

    /// <summary>
    /// The "from" value defaults to 0 and is sent as is.
    /// </summary>
    public void DoRefreshSecretStore(int from = 0)
    {
        ASObject value = new ASObject();
        value["from"] = from;
        mSocketManager.PushMessage(22, 7, value);
    }
}
