/// <summary>
/// Raised when reading XML data finishes.
/// </summary>
public class XmlEventType
{
    public const string READ_COMPLETE = "ReadComplete";
}
