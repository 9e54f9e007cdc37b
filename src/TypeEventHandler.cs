/// <summary>
/// Callback naming the kind of event and carrying its data.
/// </summary>
public delegate void TypeEventHandler(string type, object data);
