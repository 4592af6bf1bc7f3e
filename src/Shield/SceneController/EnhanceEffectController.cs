using UnityEngine;

namespace Shield.SceneController
{
    /// <summary>
    /// Sits on the enhancement, limit break or transmission effect. Once its Animator is enabled
    /// the effect plays for playTime seconds (or until the animation calls AnimationEnd), then the
    /// card comes back and resultCall runs once. StopAnimation ends it at once.
    /// </summary>
    public class EnhanceEffectController : MonoBehaviour
    {
        public enum EvolutionType
        {
            Enhance,
            LimitBreak,
            Transmission
        }

        public delegate void ResultCall();

        public GameObject enhanceCard;
        public ResultCall resultCall;
        public EvolutionType evolutionType;
        public float playTime = 2f;

        private float elapsed;
        private bool finished;

        /// <summary>The card is shown by the effect; it is kept hidden until the end.</summary>
        public void SetCardAddAnimator(EvolutionType type)
        {
            evolutionType = type;
            elapsed = 0f;
            finished = false;
        }

        void Update()
        {
            Animator animator = GetComponent<Animator>();
            if (finished || animator == null || !animator.enabled)
            {
                return;
            }
            elapsed += Time.unscaledDeltaTime;
            if (elapsed >= playTime)
            {
                AnimationEnd();
            }
        }

        public void StopAnimation()
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = false;
            }
            AnimationEnd();
        }

        public void AnimationEnd()
        {
            if (finished)
            {
                return;
            }
            finished = true;
            if (enhanceCard != null)
            {
                enhanceCard.SetActive(true);
                enhanceCard.transform.localScale = Vector3.one;
            }
            if (resultCall != null)
            {
                resultCall();
            }
        }
    }
}
