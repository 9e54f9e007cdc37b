/// <summary>
/// Quality grades as ColorConfig orders them: 1 white, 2 green, 3 blue.
/// </summary>
public enum QualityType
{
    BLUE = 3
}
