/// <summary>
/// Stamina potions held, by size (APPotion / BPPotion in the user data).
/// </summary>
public class Potion
{
    public int smallPotion;
    public int midPotion;
    public int largePotion;
}
