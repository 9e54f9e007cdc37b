/// <summary>
/// Per-frame handler, called with the seconds since the last frame.
/// </summary>
public delegate void UpdateHandler(float deltaTime);
