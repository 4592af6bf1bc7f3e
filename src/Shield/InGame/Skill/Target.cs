/*
 * Resolves a skill's TargetType into a list of live Base_Characters. The sides come from
 * GameData.Instance.player and enemyData, chosen by whether the caster is a Player. Every addition
 * goes through Add, which skips nulls, objects without Base_Character, characters at 0 HP or less,
 * and duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.InGame.Skill
{
    /// <summary>
    /// Picks a skill's targets. "AGoon" is the caster's own side, "Opposite" the other side.
    /// </summary>
    public class Target
    {
        public enum TargetType
        {
            Self = 0,
            OppositeOne = 1,
            OppositeAll = 2,
            AGoonOne = 3,
            AGoonAll = 4,
        }

        public static Base_Character.CharacterCategory DetermineOwnerType(GameObject ownerObject)
        {
            // Throws if ownerObject has no Base_Character.
            return ownerObject.GetComponent<Base_Character>().characterCategory;
        }

        /// <summary>
        /// Live characters only. A single opposite target is the tapped one if alive, else the first
        /// live one; a single own-side target is the caster.
        /// </summary>
        public static List<Base_Character> DetermineTarget(Base_Character.CharacterCategory ownerType, TargetType targetType, GameObject ownerObject, GameObject targetObject)
        {
            List<Base_Character> result = new List<Base_Character>();
            // Any category other than Player is treated as the enemy side.
            bool ownerIsPlayer = ownerType == Base_Character.CharacterCategory.Player;
            switch (targetType)
            {
            // Both give just the caster, or an empty list if the caster is dead.
            case TargetType.Self:
            case TargetType.AGoonOne:
                Add(result, ownerObject);
                break;
            case TargetType.AGoonAll:
                AddAll(result, ownerIsPlayer ? GameData.Instance.player : GameData.Instance.enemyData);
                break;
            case TargetType.OppositeAll:
                AddAll(result, ownerIsPlayer ? GameData.Instance.enemyData : GameData.Instance.player);
                break;
            case TargetType.OppositeOne:
                Add(result, targetObject);
                // For example, if the tapped enemy is dead and the enemies are [dead A, live B,
                // live C], the whole side is gathered as [B, C].
                if (result.Count == 0)
                {
                    AddAll(result, ownerIsPlayer ? GameData.Instance.enemyData : GameData.Instance.player);
                    if (result.Count > 1)
                    {
                        // Keeps only the first live character, B in that example.
                        result.RemoveRange(1, result.Count - 1);
                    }
                }
                break;
            }
            // An unlisted target type returns an empty list.
            return result;
        }

        private static void AddAll(List<Base_Character> result, List<GameObject> characters)
        {
            foreach (GameObject item in characters)
            {
                Add(result, item);
            }
        }

        private static void Add(List<Base_Character> result, GameObject item)
        {
            Base_Character character = item != null ? item.GetComponent<Base_Character>() : null;
            // The Contains check keeps a character listed twice in a side from being added twice.
            if (character != null && character.CurrentHP > 0 && !result.Contains(character))
            {
                result.Add(character);
            }
        }
    }
}
