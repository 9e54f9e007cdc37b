/// <summary>
/// Callback with the sender and its data.
/// </summary>
public delegate void DataEventHandler(object sender, object data);
