/*
 * Counts down skill cooldowns for the side whose turn it is, stopping at 0. On the enemy turn it
 * also advances each enemy's state turn counter and applies state changes, then updates the skill
 * gauge on its bar.
 */
using UnityEngine;
using TurnState = GameData.TurnState;

namespace Shield.InGame.Core
{
    public class TurnDecreaser : SingleExecutionFunction
    {
        public void Execute()
        {
            //플레이어 턴이면
            if (GameData.Instance.turnState == TurnState.Player)
            {
                foreach (var player in GameData.Instance.player)
                {
                    if (player != null)
                    {
                        var playerCharacter = player.GetComponent<Player_Character>();

                        // Clamped at 0, so a ready skill stays at 0 instead of going negative.
                        playerCharacter.currentSkillTurn = System.Math.Max(playerCharacter.currentSkillTurn - 1, 0);
                    }
                }
            }
            else //몬스터 턴이면
            {
                foreach (var enemy in GameData.Instance.enemyData)
                {
                    if (enemy != null)
                    {
                        var enemyCharacter = enemy.GetComponent<Enemy_Character>();

                        // The turn counter advances before the state changer runs, so the change
                        // sees the updated count.
                        GameData.Instance.enemyStateTurnCounter.NextTurnCount(enemyCharacter);

                        GameData.Instance.enemyStateTurnCounter.EnemyStateChanger(enemyCharacter);

                        enemyCharacter.currentSkillTurn = System.Math.Max(enemyCharacter.currentSkillTurn - 1, 0);

                        // The gauge shows the cooldown after this turn's decrement.
                        enemyCharacter.enemyBar.GetComponent<EnemyBar>().SetSkillTurnGauge(enemyCharacter.currentSkillTurn);
                    }
                }
            }
        }
    }
}
