/// <summary>
/// An enemy's stats at one level (key: LV), from a capacity table.
/// </summary>
public class EnemyCapacityData : IDataStruct
{
    public int LV;
    public int HP;
    public int attackDamage;
    public int waitTurnCount;
    public int startTurnCount;
    public int maxBreakValue;
    public int breakReverseTurn;
    public float breakReverseRatio;

    public override string GetKey()
    {
        return LV.ToString();
    }
}
