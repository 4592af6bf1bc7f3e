/*
 * Shows or hides a skill-up indicator: hidden with no materials, otherwise shown, with its back
 * tween active only while the base skill level is below ten.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransmissionStatusUp : MonoBehaviour {
    private const int MAX_SKILL_LEVEL = 10;
    [SerializeField]
    private GameObject backSpriteTween;

    public void SetData(CharacterInventoryItem baseCharacter, List<CharacterInventoryItem> materialCharacter) {
        if (materialCharacter == null || materialCharacter.Count == 0) {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
        this.backSpriteTween.SetActive(baseCharacter.skillLevel < MAX_SKILL_LEVEL);
    }
}
