/*
 * Sets up the raid boss bar once in Awake, and only when the selected game is a raid boss. The
 * battle sprite follows the boss type. The power sprite, the localisation key of the label and the
 * label's outline colour follow the selected raid power. Each sprite is resized by height through
 * DimensionsTool after its sprite name changes.
 */
using UnityEngine;
using Shield;
using Shield.StoryLink.Struct;

public class RaidbossBar : MonoBehaviour
{
    [SerializeField]
    UISprite saTuKyulJeon;
    [SerializeField]
    UISprite powerSprite;
    [SerializeField]
    UILabel powerLabel;

    void Awake()
    {
        if (GameData.Instance.selectedEpisode.selectedGame != SelectedGame.Raidboss)
            return;

        switch (RaidData.Instance.raidboss.RaidbossType)
        {
            case Raidboss.Type.Normal:
                saTuKyulJeon.spriteName = "battle1";
                break;

            case Raidboss.Type.Rare:
                saTuKyulJeon.spriteName = "battle2";
                // Rare bosses shift the power sprite 90 units to the right of its placed local
                // position.
                powerSprite.transform.localPosition += Vector3.right * 90.0f;
                break;
        }

        // Resizing comes after the sprite name is set, so the dimensions match the new sprite.
        DimensionsTool.MakeDimensionsOnHeight(saTuKyulJeon);

        switch (RaidData.Instance.selectedPower)
        {
            case Raidboss.RaidPower.Normal:
                powerSprite.spriteName = "bp1attack";
                powerLabel.GetComponent<RecursiveLocalize>().key = "SingleAttack";
                // effectColor takes components from 0 to 1, so each hex byte of the outline colour
                // is divided by 255.
                powerLabel.effectColor = new Color(0.0f, 138.0f / 255.0f, 1.0f); // 스트로크 008aff
                break;
            case Raidboss.RaidPower.Power:
                powerSprite.spriteName = "bp3attack";
                powerLabel.GetComponent<RecursiveLocalize>().key = "DoubleAttack";
                powerLabel.effectColor = new Color(0.0f, 167.0f / 255.0f, 19.0f / 255.0f); // 스트로크 00a713
                break;
            case Raidboss.RaidPower.FullPower:
                powerSprite.spriteName = "bp5attack";
                powerLabel.GetComponent<RecursiveLocalize>().key = "TripleAttack";
                powerLabel.effectColor = new Color(219.0f / 255.0f, 0.0f, 0.0f); // 스트로크 db0000
                break;
        }
        DimensionsTool.MakeDimensionsOnHeight(powerSprite);
    }
}
