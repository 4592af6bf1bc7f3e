/*
 * Wires one enemy's overhead gauges. Initialize hands the enemy and gauge objects to the HP and
 * break effectors, disables the break bar, and draws the skill-turn gauge. SetSkillTurnGauge reads
 * the stored enemy, so it shows a full gauge until Initialize has run.
 */
using UnityEngine;
using Shield.InGame.Effect;
using Shield.InGame.Skill;

/// <summary>
/// The bar over an enemy: HP and break gauges, the skill turn gauge and the buff icons.
/// </summary>
public class EnemyBar : MonoBehaviour
{
    public GameObject hpGauge;
    public GameObject preHPGauge;
    public SpriteRenderer preHPGaugeSprite;
    public GameObject breakGauge;
    // Scaled on x from 0 (skill far) to 1 (skill ready).
    public GameObject skillTurnGauge;
    public EnemyBarBreak barBreak;
    public EnemyBuffController buffController;

    public EnemyHPGaugeEffector hpGaugeEffector = new EnemyHPGaugeEffector();
    public EnemyBreakGaugeEffector breakGaugeEffector = new EnemyBreakGaugeEffector();

    private Enemy_Character enemyCharacter;

    public void Initialize(Enemy_Character enemyCharacter, EnemyData enemyData)
    {
        this.enemyCharacter = enemyCharacter;
        hpGaugeEffector.SetObjects(enemyCharacter, hpGauge, preHPGauge, preHPGaugeSprite);
        breakGaugeEffector.SetObjects(breakGauge);
        if (barBreak != null)
        {
            barBreak.enemyCharacter = enemyCharacter;
            // The break bar starts disabled and knows its enemy.
            barBreak.enabled = false;
        }
        SetSkillTurnGauge(enemyCharacter.currentSkillTurn);
    }

    public void SetSkillTurnGauge(int currentSkillTurn)
    {
        int maxSkillTurn = enemyCharacter != null ? enemyCharacter.maxSkillTurn : 0;
        // With maxSkillTurn 4 and 3 turns left, rate is 1 − 3/4 = 0.25; with 0 left it is 1. A max
        // of 0 gives 1, avoiding a division by zero.
        float rate = maxSkillTurn > 0 ? 1f - (float)currentSkillTurn / maxSkillTurn : 1f;
        if (skillTurnGauge != null)
        {
            skillTurnGauge.transform.localScale = new Vector3(rate, 1f, 1f);
        }
    }
}
