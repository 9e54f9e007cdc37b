/// <summary>
/// Day states of the sign-in gift list ("flag").
/// </summary>
public class GiftValue
{
    public enum Status
    {
        /// <summary>
        /// The day's gift can be taken.
        /// </summary>
        NotStand = 2
    }
}
