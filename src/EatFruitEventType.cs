/// <summary>
/// Event names for the fruit-eating panel.
/// </summary>
public class EatFruitEventType
{
    public const string OPEN_FRUIT = "Open_fruit";		// 打开吃果子面板

    public const string EAT_FRUIT = "Eat_fruit";			// 吃果子
}
