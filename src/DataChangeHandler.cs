/// <summary>
/// Callback with the changed data.
/// </summary>
public delegate void DataChangeHandler(object data);
