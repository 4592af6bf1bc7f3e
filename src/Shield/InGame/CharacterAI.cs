/*
 * Chooses an attack target from enemy slots: each slot's first child counts as an enemy only while
 * its CurrentHP is above zero. Both public finders share that gathering step and return null when
 * no enemy is alive, otherwise the weakest or a random survivor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Shield.InGame
{
    /// <summary>
    /// 戦闘用人工知能
    /// </summary>
    public static class CharacterAI
    {
        /// <summary>
        /// 敵キャラ取得
        /// </summary>
        static List<Enemy_Character> GetEnemyList(GameObject[] enemyPosition)
        {
            List<Enemy_Character> enemyList = new List<Enemy_Character>();
            for (int i = 0; i < enemyPosition.Length; i++)
            {
                // Only each slot's first child is read; empty slots are skipped.
                if (enemyPosition[i].transform.childCount > 0)
                {
                    GameObject enemy = enemyPosition[i].transform.GetChild(0).gameObject;
                    if (enemy != null)
                    {
                        if (enemy.GetComponent<Enemy_Character>().CurrentHP > 0)
                        {
                            enemyList.Add(enemy.GetComponent<Enemy_Character>());
                        }
                    }
                }
             
            }
            // Null instead of an empty list means no living enemy, which both finders check.
            if (enemyList.Count == 0)
            {
                return null;
            }
            return enemyList;
        }
        /// <summary>
        /// AIで定義したアクションが行う敵を設定する
        /// ・残りHPが一番少ないもの
        /// ・ 最大HPの値が少ないもの
        /// 
        /// </summary>
        /// <param name="enemyPosition"></param>
        public static GameObject FindEnemyObject(GameObject[] enemyPosition)
        {
            var enemyList = GetEnemyList(enemyPosition);
            if (enemyList == null)
            {
                return null;
            }
            // Current HP 3 with max 10 versus 3 with max 8 picks the max-8 enemy.
            var attackEnemy =
                from enemyCharacter in enemyList
                orderby enemyCharacter.CurrentHP ascending,
                enemyCharacter.maxHp ascending
                select enemyCharacter.gameObject;
            // The list is non-empty here, so First has an element.
            return attackEnemy.First();
        }

        public static GameObject FindRandomEnemyObject(GameObject[] enemyPosition)
        {
            var enemyList = GetEnemyList(enemyPosition);
            if (enemyList == null)
            {
                return null;
            }
            // Integer Random.Range excludes its upper bound: with three enemies the index is 0, 1
            // or 2.
            return enemyList[Random.Range(0, enemyList.Count)].gameObject;
        }
    }
}
