using UnityEngine;

/// <summary>
/// In battle, shows under each player button the turns left until its skill (the character's
/// currentSkillTurn), and a ready mark once it is zero. Sits on the main camera.
/// </summary>
public class SkillLabelViewer : MonoBehaviour
{
    public UILabel[] skillTurnLabels = new UILabel[0];
    public GameObject[] skillReadyMarks = new GameObject[0];

    public void SKillLabelInit()
    {
        SkillLabelViewerChecker();
    }

    /// <summary>Redraws every slot from its character's current skill turn.</summary>
    public void SkillLabelViewerChecker()
    {
        for (int i = 0; i < GameData.Instance.player.Count; i++)
        {
            Show(i);
        }
    }

    /// <summary>A turn passes: each living character's skill comes one turn closer.</summary>
    public void SkillLabelCountMinus()
    {
        for (int i = 0; i < GameData.Instance.player.Count; i++)
        {
            Base_Character character = Character(i);
            if (character != null && character.CurrentHP > 0 && character.currentSkillTurn > 0)
            {
                character.currentSkillTurn--;
            }
            Show(i);
        }
    }

    /// <summary>After slot i used its skill (its turn count was reset).</summary>
    public void SkillLabelCountInit(int i)
    {
        Show(i);
    }

    private static Base_Character Character(int i)
    {
        GameObject player = GameData.Instance.player[i];
        return player != null ? player.GetComponent<Base_Character>() : null;
    }

    private void Show(int i)
    {
        Base_Character character = Character(i);
        bool alive = character != null && character.CurrentHP > 0;
        if (i < skillTurnLabels.Length && skillTurnLabels[i] != null)
        {
            skillTurnLabels[i].gameObject.SetActive(alive && character.currentSkillTurn > 0);
            skillTurnLabels[i].text = alive ? character.currentSkillTurn.ToString() : string.Empty;
        }
        if (i < skillReadyMarks.Length && skillReadyMarks[i] != null)
        {
            skillReadyMarks[i].SetActive(alive && character.currentSkillTurn == 0);
        }
    }
}
