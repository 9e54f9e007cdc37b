/// <summary>
/// Callback without arguments.
/// </summary>
public delegate void VoidEventHandler();
