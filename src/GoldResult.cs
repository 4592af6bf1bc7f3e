/// <summary>
/// The gold gained in a quest, counted up on the result screen.
/// </summary>
public class GoldResult : ResultCounter
{
}
