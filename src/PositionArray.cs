using UnityEngine;

/// <summary>
/// The slots of a side's position prefab; the enemy one also holds the enemy object pool.
/// </summary>
public class PositionArray : MonoBehaviour
{
    public GameObject[] Position;
    public EnemyCharacterObjectPool enemyCharacterObjectPool;
}
