using System.Collections.Generic;
using UnityEngine;

namespace Shield.SceneController
{
    /// <summary>
    /// Put on the target card and on each material of the enhancement effect: holds the material's
    /// widgets and sphere effect, and compares its depth with the target's (the helper that has no
    /// MaterialObject).
    /// </summary>
    public class EnhanceGetChildInfo : MonoBehaviour
    {
        private static readonly List<EnhanceGetChildInfo> all = new List<EnhanceGetChildInfo>();

        public GameObject MaterialObject;
        public GameObject SphereEffect;
        public EffectMove effectMove;

        private UIWidget[] widgets;
        private bool lastWasForward;

        public UIWidget[] uiWidgets
        {
            get
            {
                if (widgets == null)
                {
                    widgets = (MaterialObject != null ? MaterialObject : gameObject).GetComponentsInChildren<UIWidget>(true);
                    // The target's own widgets only: materials moved under the card (the limit break) keep
                    // theirs, else both sides step together and never part.
                    if (MaterialObject == null) widgets = System.Array.FindAll(widgets, w => w.GetComponentsInParent<EnhanceGetChildInfo>(true)[0] == this);
                }
                return widgets;
            }
        }

        void Awake()
        {
            all.Add(this);
        }

        void OnDestroy()
        {
            all.Remove(this);
        }

        /// <summary>
        /// Forward when all its widgets draw above the target's, back when all draw below. With no
        /// widgets to compare the answer alternates, so a loop waiting for either state ends.
        /// </summary>
        public DepthCompareObject CompareUIWidgetDepth()
        {
            EnhanceGetChildInfo target = all.Find(it => it != null && it != this && it.MaterialObject == null);
            UIWidget[] targetWidgets = target != null ? target.uiWidgets : new UIWidget[0];
            if (uiWidgets.Length == 0 || targetWidgets.Length == 0)
            {
                lastWasForward = !lastWasForward;
                return new DepthCompareObject(lastWasForward ? DepthCompareObject.MaterialDepthState.ForwardTarget : DepthCompareObject.MaterialDepthState.BackTarget);
            }
            int min = int.MaxValue, max = int.MinValue, targetMin = int.MaxValue, targetMax = int.MinValue;
            foreach (UIWidget w in uiWidgets)
            {
                min = System.Math.Min(min, w.depth);
                max = System.Math.Max(max, w.depth);
            }
            foreach (UIWidget w in targetWidgets)
            {
                targetMin = System.Math.Min(targetMin, w.depth);
                targetMax = System.Math.Max(targetMax, w.depth);
            }
            if (min > targetMax)
            {
                return new DepthCompareObject(DepthCompareObject.MaterialDepthState.ForwardTarget);
            }
            if (max < targetMin)
            {
                return new DepthCompareObject(DepthCompareObject.MaterialDepthState.BackTarget);
            }
            return new DepthCompareObject(DepthCompareObject.MaterialDepthState.Overlap);
        }

        /// <summary>Shows the material's sphere effect.</summary>
        public void StartEnhanceSphereAnimation()
        {
            if (SphereEffect != null)
            {
                SphereEffect.SetActive(true);
            }
        }

        /// <summary>
        /// Sends the sphere to the target card (the world origin, where the effect puts it);
        /// effectMove.moveEndDelegate runs when it arrives.
        /// </summary>
        public void MoveSphereEffect()
        {
            GameObject mover = SphereEffect != null ? SphereEffect : gameObject;
            mover.SetActive(true);
            effectMove = mover.AddComponent<EffectMove>();
            effectMove.targetPosition = Vector3.zero;
        }
    }
}
