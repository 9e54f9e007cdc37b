/// <summary>
/// Holds the two font names, msyh and py, as string constants.
/// </summary>
public class FontConfig
{
    public const string FONT_MSYH = "msyh";
    public const string FONT_PY = "py";

    public FontConfig()
    {

    }
}
