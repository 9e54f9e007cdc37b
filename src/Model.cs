using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of every model. Observers are kept by notification name; a once observer is removed
/// just before it is called.
/// </summary>
public class Model : IModel
{
    private Dictionary<string, List<NotificationObserver>> mObservers;

    private Dictionary<string, List<NotificationObserver>> mOnceObservers;

    public Model()
    {
        mObservers = new Dictionary<string, List<NotificationObserver>>();
        mOnceObservers = new Dictionary<string, List<NotificationObserver>>();
    }

    public void AddObserver(string name, NotificationObserver observer)
    {
        Add(mObservers, name, observer);
    }

    /// <summary>
    /// The observer is called by the next notification of that name only.
    /// </summary>
    public void AddOnceObserver(string name, NotificationObserver observer)
    {
        if (Add(mObservers, name, observer))
        {
            Add(mOnceObservers, name, observer);
        }
    }

    /// <summary>
    /// Delegates are compared by target and method, so a new delegate for the same method removes
    /// the one that was added.
    /// </summary>
    public void RemoveObserver(string name, NotificationObserver observer)
    {
        Remove(mObservers, name, observer);
        Remove(mOnceObservers, name, observer);
    }

    public bool HasObserver(string name)
    {
        return mObservers.ContainsKey(name);
    }

    /// <summary>
    /// True while an observer added with AddOnceObserver waits for that notification.
    /// </summary>
    public bool HasOnceObserver(string name)
    {
        return mOnceObservers.ContainsKey(name);
    }

    /// <summary>
    /// Calls the observers of that name in the order they were added, the once observers after
    /// the others: these wait for the notification to have been handled (a guide step reads what
    /// the screen builds on it). Observers added while notifying wait for the next notification;
    /// one removed by an earlier observer is not called.
    /// </summary>
    public void NotifyAnObserver(string name, object data = null)
    {
        List<NotificationObserver> list;
        if (!mObservers.TryGetValue(name, out list))
        {
            return;
        }
        List<NotificationObserver> waiting;
        mOnceObservers.TryGetValue(name, out waiting);
        NotificationObserver[] observers = list.FindAll(o => waiting == null || !waiting.Contains(o))
            .Concat(list.FindAll(o => waiting != null && waiting.Contains(o))).ToArray();
        for (int i = 0; i < observers.Length; i++)
        {
            NotificationObserver observer = observers[i];
            List<NotificationObserver> current;
            if (!mObservers.TryGetValue(name, out current) || !current.Contains(observer))
            {
                continue;
            }
            List<NotificationObserver> once;
            if (mOnceObservers.TryGetValue(name, out once) && once.Contains(observer))
            {
                RemoveObserver(name, observer);
            }
            observer(data);
        }
    }

    /// <summary>
    /// Drops every observer. ModelManager calls it when the models are disposed.
    /// </summary>
    public virtual void Destroy()
    {
        mObservers.Clear();
        mOnceObservers.Clear();
    }

    /// <summary>
    /// An observer already added under this name is not added twice; false then.
    /// </summary>
    private static bool Add(Dictionary<string, List<NotificationObserver>> observers, string name, NotificationObserver observer)
    {
        List<NotificationObserver> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<NotificationObserver>();
            observers.Add(name, list);
        }
        if (list.Contains(observer))
        {
            return false;
        }
        list.Add(observer);
        return true;
    }

    private static void Remove(Dictionary<string, List<NotificationObserver>> observers, string name, NotificationObserver observer)
    {
        List<NotificationObserver> list;
        if (!observers.TryGetValue(name, out list))
        {
            return;
        }
        list.Remove(observer);
        if (list.Count == 0)
        {
            observers.Remove(name);
        }
    }
}
