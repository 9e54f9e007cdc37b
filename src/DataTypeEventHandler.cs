/// <summary>
/// Callback naming the kind of event, with the sender and its data where the caller has them.
/// </summary>
public delegate void DataTypeEventHandler(string type, object sender = null, object data = null);
