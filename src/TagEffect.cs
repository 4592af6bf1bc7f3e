/*
 * Handlers for a character's animation events, reaching the character through the
 * Character_Controller among this object's parents. The effect methods build a resource path from
 * templateId and spawn the prefab at the target or at the root. The two damage methods compute and
 * subtract damage, then update the damage viewer and the HP effector, and the combo counter for
 * players, all through GameData.Instance.
 */
using UnityEngine;
using Shield.InGame.Character;
using Shield.InGame.Core;

/// <summary>
/// Sits under a battle character and plays what its Spine events ask for: effects, the skill
/// cut-in, dust, death, and the hit that applies and shows the damage.
/// </summary>
public class TagEffect : MonoBehaviour
{
    public GameObject CutIn;
    public string templateId;

    /// <summary>
    /// Must run before the effect methods, whose prefab paths contain templateId.
    /// </summary>
    public void DataSetup(string templateId)
    {
        this.templateId = templateId;
    }

    public void EffectPlayer(int id, bool skill)
    {
        // Example: templateId "c01", id 2 and skill true give "effect/player/c01_skill_2". With no
        // target the effect appears at this object.
        Spawn("effect/player/" + templateId + (skill ? "_skill_" : "_") + id, Owner().targetObject);
    }

    public void EffectEnemy(int id, bool skill)
    {
        Spawn("effect/enemy/" + templateId + (skill ? "_skill_" : "_") + id, Owner().targetObject);
    }

    public void EffectDie(int id)
    {
        // Death and dust effects are placed at the root of this character's hierarchy, not at a
        // target.
        Spawn("effect/die/die_" + id, transform.root.gameObject);
    }

    public void Dust_occur()
    {
        Spawn("effect/dust", transform.root.gameObject);
    }

    public void Cutin_play()
    {
        if (CutIn != null)
        {
            GameObject cutin = Instantiate(CutIn) as GameObject;
            // The cut-in appears at the prefab's own position with no parent, named after the
            // template.
            cutin.name = "Cutin_" + templateId;
        }
    }

    /// <summary>
    /// One hit of a player's normal attack on its target.
    /// </summary>
    public void DrawDamagePlayer()
    {
        Player_Controller controller = Owner() as Player_Controller;
        // Only a player controller on a normal attack with a target deals damage here, and a
        // target that is already at 0 HP or below takes none.
        if (controller == null || controller.useAttackTypes != Character_Controller.UseAttackType.Normal || controller.targetObject == null)
        {
            return;
        }
        Base_Character attacker = controller.GetComponent<Base_Character>();
        Base_Character defender = controller.targetObject.GetComponent<Base_Character>();
        if (defender == null || defender.CurrentHP <= 0)
        {
            return;
        }
        // GetDamageValue is read after DamageCalculation has run for this attacker and defender.
        controller.damageCalculator.DamageCalculation(attacker, defender);
        bool critical = Critical.isCritical(attacker);
        // A critical hit multiplies by 1.5 and truncates: 101 becomes 151.
        int damage = (int)(controller.damageCalculator.GetDamageValue() * (critical ? 1.5f : 1f));
        // Heal types heal the party instead of hurting the enemy.
        if (attacker.characterType == Base_Character.CharacterType.Heal && GameData.Instance.unitedCharacter != null)
        {
            // For a healer the damage and critical computed above are not applied, and no damage
            // number or combo is added.
            new HealCalculater().DamageCalculation(attacker, GameData.Instance.unitedCharacter);
            GameData.Instance.HPEffector.ApplyHPEffect(GameData.Instance.unitedCharacter);
            return;
        }
        // No lower bound is applied, so CurrentHP may go below zero.
        defender.CurrentHP -= damage;
        GameData.Instance.damageviewer.Create(damage, defender.transform.position, Character_Controller.UseAttackType.Normal, attacker, defender, critical);
        GameData.Instance.HPEffector.ApplyHPEffect(defender);
        GameData.Instance.comboController.AddCombo();
    }

    /// <summary>
    /// An enemy's attack lands on the party's united HP.
    /// </summary>
    public void DrawDamageEnemy()
    {
        Enemy_Controller controller = Owner() as Enemy_Controller;
        Base_Character united = GameData.Instance.unitedCharacter;
        if (controller == null || united == null)
        {
            return;
        }
        // DamageCalculation is not called here, so the value is whatever the enemy's calculator
        // last holds, and no critical applies.
        int damage = (int)controller.damageCalculator.GetDamageValue();
        united.CurrentHP -= damage;
        GameData.Instance.damageviewer.Create(damage, united.transform.position, Character_Controller.UseAttackType.Normal, controller.GetComponent<Base_Character>(), united);
        GameData.Instance.HPEffector.ApplyHPEffect(united);
    }

    private Character_Controller Owner()
    {
        // Searches this object and its parents, so the tag object can sit anywhere below the
        // controller.
        return GetComponentInParent<Character_Controller>();
    }

    private void Spawn(string path, GameObject at)
    {
        GameObject prefab = ObjectLoader.Load(path) as GameObject;
        if (prefab != null)
        {
            // A prefab that fails to load is skipped. Effects are spawned unparented and unrotated
            // at the anchor's position.
            Instantiate(prefab, (at != null ? at : gameObject).transform.position, Quaternion.identity);
        }
    }
}
