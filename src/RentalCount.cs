/// <summary>
/// How often other players took this player's leader along since the last login.
/// </summary>
public class RentalCount
{
    public int friend;
    public int stranger;
}
