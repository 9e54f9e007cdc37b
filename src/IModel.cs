/// <summary>
/// A model: named notifications that controllers observe.
/// </summary>
public interface IModel
{
    void AddObserver(string name, NotificationObserver observer);

    void AddOnceObserver(string name, NotificationObserver observer);

    void RemoveObserver(string name, NotificationObserver observer);

    bool HasObserver(string name);

    void NotifyAnObserver(string name, object data = null);

    void Destroy();
}
