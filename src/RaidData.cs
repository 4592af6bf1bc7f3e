using UnityEngine;

/// <summary>
/// The raid boss being fought or just met, and the attack power chosen for the raid.
/// </summary>
public class RaidData
{
    private static RaidData instance;

    public static RaidData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RaidData();
            }
            return instance;
        }
    }

    public Raidboss raidboss;
    public GameObject raidbossObject;
    public Raidboss.RaidPower selectedPower = Raidboss.RaidPower.Normal;
    public int totalDamage;

    /// <summary>
    /// A raid boss appeared at the end of the last mission; the lobby then goes to the raid scene.
    /// </summary>
    public bool met;
    public Raidboss metRaidboss;

    /// <summary>
    /// Damage multiplier of the chosen power: single, double or triple attack.
    /// </summary>
    public int power
    {
        get
        {
            switch (selectedPower)
            {
                case Raidboss.RaidPower.Power:
                    return 2;
                case Raidboss.RaidPower.FullPower:
                    return 3;
                default:
                    return 1;
            }
        }
    }
}
