/*
 * Drives a skeleton-animated character through three states: a looping idle, a one-shot knockback
 * that falls back to idle, and a one-shot fly-out toward the configured side. Awake sets the
 * mirroring and picks which fly-out clip name each side uses, Start enters idle and tints the
 * skeleton gray, and ChangeState handles every later change.
 */
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// ガチャZ用アニメーションコントローラー.
    /// </summary>
    public class GachaZAnimationController : MonoBehaviour
    {
        public enum AnimationState
        {
            Idle,       // 待機(ループ)
            Damaged,    // ノックバック
            FlyOut,     // 拍出
        }

        public enum Side
        {
            Left,   // 左側から.
            Right,  // 右側から.
        }

        private const string IDLE = "idle";
        private const string DAMAGED = "damaged";

        /// <summary>
        /// Filled in Awake and empty until then, so ChangeState(FlyOut) must not run before Awake.
        /// </summary>
        private string FLYING_LEFT = string.Empty;

        private string FLYING_RIGHT = string.Empty;

        [SerializeField]
        private GachaZAnimationController.Side side = Side.Left;

        [SerializeField]
        private SkeletonAnimation skeleton;

        [SerializeField]
        private GameObject shadow;

        [SerializeField]
        private bool reverse = false;    // アニメーションを左右反転するか.

        /// <summary>
        /// With reverse set, the skeleton is mirrored on X and the two names are swapped, so
        /// Side.Left plays the clip named flying_right.
        /// </summary>
        void Awake()
        {
            if (this.reverse)
            {
                this.skeleton.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                this.FLYING_LEFT = "flying_right";
                this.FLYING_RIGHT = "flying_left";
            }
            else
            {
                this.skeleton.transform.localScale = Vector3.one;
                this.FLYING_LEFT = "flying_left";
                this.FLYING_RIGHT = "flying_right";
            }
        }

        void Start()
        {
            this.ChangeState(AnimationState.Idle);
            ChangeColor(skeleton, Color.gray);
        }

        public void ChangeState(AnimationState state)
        {
            switch (state)
            {
                case AnimationState.Idle:
                    skeleton.state.ClearTracks();
                    skeleton.state.SetAnimation(0, IDLE, true);

                    this.shadow.SetActive(true);
                    break;
                case AnimationState.Damaged:
                    skeleton.state.SetAnimation(0, DAMAGED, false);
                    // Damaged plays once, then idle is queued on track 0 with a 0.5 delay so the
                    // loop resumes without another call; the shadow is left as it is.
                    skeleton.state.AddAnimation(0, IDLE, true, 0.5f);
                    break;
                case AnimationState.FlyOut:
                    // Any side other than Left uses the right-hand name. The shadow hidden here is
                    // shown again only by Idle.
                    if (this.side == Side.Left)
                    {
                        skeleton.state.SetAnimation(0, this.FLYING_LEFT, false);
                    }
                    else
                    {
                        skeleton.state.SetAnimation(0, this.FLYING_RIGHT, false);
                    }

                    this.shadow.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Writes the tint onto the skeleton channel by channel; Start passes Color.gray, which is
        /// (0.5, 0.5, 0.5, 1).
        /// </summary>
        private static void ChangeColor(SkeletonAnimation skeleton, Color color)
        {
            skeleton.skeleton.R = color.r;
            skeleton.skeleton.G = color.g;
            skeleton.skeleton.B = color.b;
            skeleton.skeleton.A = color.a;
        }
    }
}
