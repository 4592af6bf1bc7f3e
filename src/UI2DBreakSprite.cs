/// <summary>
/// A character's illustration in the break skill screen; its sprite is copied onto the chosen
/// character's effect.
/// </summary>
public class UI2DBreakSprite : UI2DSprite
{
}
