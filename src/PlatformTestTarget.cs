/// <summary>
/// The type of Config.TestTarget. No file reads a value of it.
/// </summary>
public enum PlatformTestTarget
{
}
