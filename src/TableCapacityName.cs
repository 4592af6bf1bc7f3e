/// <summary>
/// Capacity tables kept in files of their own rather than as sections of EnemyCapacityTable.
/// </summary>
public enum TableCapacityName
{
    tutorial,
    boss3turn,
}
