/// <summary>
/// Plain record pairing a name with a number and a flag.
/// </summary>
public class CityNavigationValue{
	public string name;
	public int number;
	public bool value;
}
