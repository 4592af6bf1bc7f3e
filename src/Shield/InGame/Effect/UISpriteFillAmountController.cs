/*
 * Animates fillAmount from 0 to 1 in Update. It runs only after StartFillAmount is called, and an
 * elapsed value below zero marks it idle.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
    /// <summary>
    /// Fills the sprite on this object from empty to full over duration seconds.
    /// </summary>
    public class UISpriteFillAmountController : MonoBehaviour
    {
        public float duration = 0.5f;

        private UIBasicSprite sprite;
        /// <summary>
        /// Starts at -1 so Update does nothing until StartFillAmount sets it to 0.
        /// </summary>
        private float elapsed = -1f;

        public void StartFillAmount()
        {
            // Looked up again on each start; without a UIBasicSprite, Update stays idle.
            sprite = GetComponent<UIBasicSprite>();
            elapsed = 0f;
            if (sprite != null)
            {
                sprite.fillAmount = 0f;
            }
        }

        void Update()
        {
            if (elapsed < 0f || sprite == null)
            {
                return;
            }
            elapsed += Time.deltaTime;
            // With duration 0.5, a frame at elapsed 0.25 gives 0.5. A zero or negative duration
            // sets 1 and stops on that same frame.
            sprite.fillAmount = duration > 0f ? elapsed / duration : 1f;
            if (elapsed >= duration)
            {
                elapsed = -1f;
            }
        }
    }
}
