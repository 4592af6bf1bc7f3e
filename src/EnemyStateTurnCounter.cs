/*
 * Holds no state of its own: every counter, gauge and state it reads or writes lives on the
 * Enemy_Character passed in. NextTurnCount lowers only the counter that belongs to the enemy's
 * current state, and EnemyStateChanger reads those counters and the break gauge to move the enemy
 * from Normal to Break, then to BreakReverse, then back to Normal. The break bar and the Stun or
 * Idle animation are switched at each step.
 */
using UnityEngine;
using Shield.InGame.Character;

/// <summary>
/// Counts the enemies' turns: the wait before each attack and the break and break-recovery spells.
/// A full break gauge breaks the enemy (it skips its attacks) for maxBreakTurnCount turns, then it
/// recovers for maxBreakReverseTurnCount turns while its break gauge drains.
/// </summary>
public class EnemyStateTurnCounter
{
    public void SetAttackTurnCount(Enemy_Character enemy)
    {
        enemy.currentAttackTurnCount = enemy.maxAttackTurnCount;
    }

    public void NextTurnCount(Enemy_Character enemy)
    {
        switch (enemy.enemyState)
        {
        case Enemy_Character.EnemyState.Normal:
            // Each counter is floored at zero, so extra turns after it runs out leave it at zero.
            enemy.currentAttackTurnCount = System.Math.Max(enemy.currentAttackTurnCount - 1, 0);
            break;
        case Enemy_Character.EnemyState.Break:
            enemy.currentBreakTurnCount = System.Math.Max(enemy.currentBreakTurnCount - 1, 0);
            break;
        case Enemy_Character.EnemyState.BreakReverse:
            enemy.currentBreakReverseTurnCount = System.Math.Max(enemy.currentBreakReverseTurnCount - 1, 0);
            // The cast truncates each drain step. For example, maxBreakValue 100 with
            // breakReverseRatio 0.25 drains 25 per recovery turn.
            enemy.CurrentBreakValue -= (int)(enemy.maxBreakValue * enemy.breakReverseRatio);
            break;
        }
    }

    public void EnemyStateChanger(Enemy_Character enemy)
    {
        // A dead or missing enemy keeps whatever state it has.
        if (enemy == null || enemy.CurrentHP <= 0)
        {
            return;
        }
        switch (enemy.enemyState)
        {
        case Enemy_Character.EnemyState.Normal:
            // A maxBreakValue of zero or less means the enemy can never break.
            if (enemy.maxBreakValue > 0 && enemy.CurrentBreakValue >= enemy.maxBreakValue)
            {
                enemy.enemyState = Enemy_Character.EnemyState.Break;
                enemy.currentBreakTurnCount = enemy.maxBreakTurnCount;
                EnemyBar bar = enemy.enemyBar != null ? enemy.enemyBar.GetComponent<EnemyBar>() : null;
                if (bar != null && bar.barBreak != null)
                {
                    // The break bar is shown while broken; its BreakEventIO counts the break for the
                    // break skill.
                    bar.barBreak.gameObject.SetActive(true);
                    bar.barBreak.enabled = true;
                    bar.barBreak.StartAniamtion();
                }
                SetAnimation(enemy, AnimationController.AnimationState.Stun);
            }
            break;
        case Enemy_Character.EnemyState.Break:
            // With maxBreakTurnCount 2, two NextTurnCount calls bring the counter to 0, and the
            // next call here starts recovery. A maxBreakTurnCount of 0 starts recovery on the
            // first check.
            if (enemy.currentBreakTurnCount <= 0)
            {
                enemy.enemyState = Enemy_Character.EnemyState.BreakReverse;
                enemy.currentBreakReverseTurnCount = enemy.maxBreakReverseTurnCount;
                TurnStateEffectInit(enemy);
            }
            break;
        case Enemy_Character.EnemyState.BreakReverse:
            if (enemy.currentBreakReverseTurnCount <= 0)
            {
                enemy.enemyState = Enemy_Character.EnemyState.Normal;
                // The gauge is zeroed so that a leftover value cannot break the enemy again at
                // once.
                enemy.CurrentBreakValue = 0;
            }
            break;
        }
    }

    public void CurrentTurnInit(Enemy_Character enemy)
    {
        // The attack counter is left as it was.
        enemy.currentBreakTurnCount = 0;
        enemy.currentBreakReverseTurnCount = 0;
    }

    /// <summary>
    /// Takes the break look off the enemy and its bar.
    /// </summary>
    public void TurnStateEffectInit(Enemy_Character enemy)
    {
        EnemyBar bar = enemy.enemyBar != null ? enemy.enemyBar.GetComponent<EnemyBar>() : null;
        if (bar != null && bar.barBreak != null)
        {
            bar.barBreak.enabled = false;
            bar.barBreak.gameObject.SetActive(false);
        }
        SetAnimation(enemy, AnimationController.AnimationState.Idle);
    }

    private static void SetAnimation(Enemy_Character enemy, AnimationController.AnimationState state)
    {
        AnimationController animation = enemy.GetComponent<AnimationController>();
        // The state changes only when a skeleton is present.
        if (animation != null && animation.skeleton != null)
        {
            animation.ChangeState(state);
        }
    }
}
