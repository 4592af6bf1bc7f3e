/*
 * Starts the assigned Animator by enabling it when Excuete is called.
 */
using UnityEngine;
public class EnhancementEffectTestScene : MonoBehaviour {
    public Animator animator;

    public void Excuete()
    {
        animator.enabled = true;
    }

}
