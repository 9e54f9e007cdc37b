/// <summary>
/// Callback with one piece of data.
/// </summary>
public delegate void EventHandler(object data);
