using UnityEngine;

/// <summary>
/// The aura around a high-rank card: grows in, pulses while the skill is ready, shrinks out.
/// </summary>
public class AuraController : MonoBehaviour
{
    public enum Aurastate
    {
        startAura,
        startSkillReadyAura,
        endAura,
    }

    public Vector3 auraScale = Vector3.one;
    public Vector3 skillReadyScale = Vector3.one * 1.3f;
    public float duration = 0.3f;

    public void AuraScaleAniamtion(Aurastate state)
    {
        switch (state)
        {
        case Aurastate.startAura:
            gameObject.SetActive(true);
            TweenScale.Begin(gameObject, duration, auraScale);
            break;
        case Aurastate.startSkillReadyAura:
            gameObject.SetActive(true);
            TweenScale.Begin(gameObject, duration, skillReadyScale);
            break;
        case Aurastate.endAura:
            TweenScale.Begin(gameObject, duration, Vector3.zero);
            break;
        }
    }
}
