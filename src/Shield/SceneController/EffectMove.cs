using UnityEngine;

namespace Shield.SceneController
{
    /// <summary>
    /// Moves its object in world space to targetPosition over duration seconds of unscaled time,
    /// then hides it and calls moveEndDelegate once.
    /// </summary>
    public class EffectMove : MonoBehaviour
    {
        public delegate void MoveEndDelegate();

        public MoveEndDelegate moveEndDelegate;
        public Vector3 targetPosition;
        public float duration = 0.4f;

        private Vector3 startPosition;
        private float elapsed;

        void Start()
        {
            startPosition = transform.position;
        }

        void Update()
        {
            elapsed += Time.unscaledDeltaTime;
            float t = System.Math.Clamp(elapsed / duration, 0f, 1f);
            transform.position = startPosition + (targetPosition - startPosition) * t;
            if (t >= 1f)
            {
                enabled = false;
                gameObject.SetActive(false);
                if (moveEndDelegate != null)
                {
                    moveEndDelegate();
                }
            }
        }
    }
}
