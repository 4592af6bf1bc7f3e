/*
 * Steps through the frames array once every frameTime seconds and stops on the last frame, because
 * the index is clamped rather than wrapped. With no frames it does nothing.
 */
using UnityEngine;

namespace Shield.Comic
{
    /// <summary>
    /// Shows the comic's pages as frames, one after another every frameTime seconds.
    /// </summary>
    public class UI2DComicSprite : UI2DSprite
    {
        public Sprite[] frames;
        public float frameTime = 2f;
        public int index;

        private float elapsed;

        void Update()
        {
            if (frames == null || frames.Length == 0)
            {
                return;
            }
            elapsed += Time.deltaTime;
            // An empty sprite is filled at once from frames[index] without advancing, so the first
            // frame shown is the one index starts at.
            if (sprite2D == null || elapsed >= frameTime)
            {
                if (sprite2D != null)
                {
                    // For example, with 3 frames, index goes 0, 1, 2 and then stays at 2.
                    index = System.Math.Min(index + 1, frames.Length - 1);
                }
                elapsed = 0f;
                sprite2D = frames[index];
            }
        }
    }
}
