/// <summary>
/// CRC helpers. ObjectHelper, StoneHelper and TacticsHelper name this class through the alias
/// _CRC32 but call none of its members.
/// </summary>
public class CrcUtils
{
}
