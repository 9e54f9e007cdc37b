/// <summary>
/// Open state of one partner slot from the server's parnerpos list; value 0 is locked.
/// </summary>
public class FormationStatusValue
{
    public int value;
}
