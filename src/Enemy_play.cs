/*
 * Hands the turn to the enemy through the shared game data turn state.
 */
using UnityEngine;

public class Enemy_play : MonoBehaviour
{
    public void test()
    {
        GameData.Instance.turnState = GameData.TurnState.EnemyTurn;
    }
}
