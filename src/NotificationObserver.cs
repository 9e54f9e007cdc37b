/// <summary>
/// Observer of a model notification; data is what the model passed to NotifyAnObserver.
/// </summary>
public delegate void NotificationObserver(object data);
