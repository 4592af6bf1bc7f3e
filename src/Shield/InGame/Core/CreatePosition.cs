/*
 * Instantiates the player and enemy position prefabs and stores their position arrays in GameData,
 * along with the enemy object pool carried on the enemy prefab.
 */
using UnityEngine;

namespace Shield.InGame.Core
{
    /// <summary>
    /// 캐릭터들 생성 값 위한 부분입니다
    /// </summary>
    public class CreatePosition : SingleExecutionFunction
    {
        public void Execute()
        {
            GameData.Instance.playerPosition =
                ((GameObject)Object.Instantiate(ObjectLoader.Load("Prefabs/Position/Players", false))).GetComponent<PositionArray>().Position;

            var enemyPosition = (GameObject)Object.Instantiate(ObjectLoader.Load("Prefabs/Position/Enemy", false));

            GameData.Instance.enemyPosition = enemyPosition.GetComponent<PositionArray>().Position;
            GameData.Instance.enemyCharacterObjectPool = enemyPosition.GetComponent<PositionArray>().enemyCharacterObjectPool;
        }
    }
}
