using UnityEngine;

namespace Shield.InGame.Skill
{
    /// <summary>
    /// A row of buff icons, one per buff type.
    /// </summary>
    public interface IBuffIconControl
    {
        void AddBuffIcon(Skill.SkillType newBuff);
        GameObject RefreshBuffIcon(Skill.SkillType newBuff);
        void RemoveBuffIcon(Skill.SkillType removedBuff);
        void RemoveAllBuffIcon();
        void ArrangeBuffIcon();
    }
}
