/*
 * Runs the material part of the enhancement, limit-break and transmission effects. Start attaches
 * a sphere effect to each material's holder, or jumps straight to the card effect when there are
 * no materials. Update then moves the materials round an ellipse, lights the spheres after the
 * first turn and sends them in after the third. Each arriving sphere calls SphereScaleEffect, and
 * the last arrival starts the card effect. SkipEnhanceEffectAnimation reaches the same hand-over
 * at once, and the handedOver flag lets the hand-over run only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shield.SceneController.Enhance
{
    /// <summary>
    /// The effect of the enhancement, limit break and transmission scenes: circles the materials
    /// around the target card, sends their sphere effects into it, then hands over to the
    /// EnhanceEffectController on EnhanceEffectAnimation, whose end calls the scene's
    /// EvolutionResult.
    /// </summary>
    public class MaterialMove : MonoBehaviour
    {
        public delegate void SkipButton();

        public delegate void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true);

        public GameObject enhanceTargetCardFrame;
        public GameObject[] enhanceMaterials;
        public GameObject EnhanceEffectAnimation;
        public List<GameObject> sphereEffectList;
        /// <summary>
        /// Called once from Start, as the effect begins.
        /// </summary>
        public SkipButton SkipButtonActivate;
        public CardUpdate CardUpdateCall;

        private EnhanceEffectInit enhanceEffectInit;
        private GameObject sphereEffectObject;
        /// <summary>
        /// Completed turns of the circle. 4 is a terminal value that stops Update; it is set after
        /// the join starts, when there are no materials, or on skip.
        /// </summary>
        private int loopCount;
        /// <summary>
        /// Fraction of the current turn, from 0 to 1, used as the circle position.
        /// </summary>
        private float currentTime;
        private const float mass = 1.5f;
        /// <summary>
        /// Spheres that have reached the card, compared with the material count to find the last
        /// one.
        /// </summary>
        private int scaleEffectCount;
        /// <summary>
        /// Set by the first hand-over, so the natural end and a skip cannot both configure the
        /// controller.
        /// </summary>
        private bool handedOver;

        void Start()
        {
            enhanceEffectInit = new EnhanceEffectInit(enhanceTargetCardFrame, enhanceMaterials);
            // Sphere effects are paired with materials by index: materials without a matching
            // entry get no sphere, and extra effects are ignored.
            for (int i = 0; i < enhanceEffectInit.enhanceMaterialsCount; i++)
            {
                if (sphereEffectList != null && i < sphereEffectList.Count)
                {
                    // The sphere goes on the holder, the same object MaterialsAnimation later
                    // reads EnhanceGetChildInfo from.
                    Holder(enhanceEffectInit.getMaterials(i)).GetComponent<EnhanceGetChildInfo>().SphereEffect = sphereEffectList[i];
                }
            }
            if (SkipButtonActivate != null)
            {
                SkipButtonActivate();
            }
            // With no materials no sphere can arrive to call SphereScaleEffect, so Update is
            // stopped and the card effect starts at once. This also keeps UpdateMaterialPosition
            // from dividing by a zero count.
            if (enhanceEffectInit.enhanceMaterialsCount == 0)
            {
                loopCount = 4;
                StartCardEffect();
            }
        }

        /// <summary>
        /// One turn of the circle takes 1.5 s of unscaled time: the spheres light up after the
        /// first turn and fly into the card after the third.
        /// </summary>
        void Update()
        {
            if (loopCount >= 4)
            {
                return;
            }
            // Example: at 60 fps unscaledDeltaTime is about 0.0167, so each frame adds about 0.011
            // and one turn takes about 90 frames.
            currentTime += Time.unscaledDeltaTime / mass;
            if (currentTime > 1)
            {
                // The remainder is kept rather than reset, so time past the turn's end carries
                // over. Only one turn is counted per frame, however much time elapsed.
                currentTime %= 1;
                loopCount++;
            }
            // This check comes before the loopCount == 1 branch. Setting 4 and returning makes the
            // join start once and leaves the materials where they are, because no later positions
            // are written.
            if (loopCount == 3)
            {
                StartCoroutine("MaterialsAnimation", true);
                loopCount = 4;
                return;
            }
            // loopCount moves to 2 at once, so the lighting coroutine starts only once during the
            // second turn.
            if (loopCount == 1)
            {
                StartCoroutine("MaterialsAnimation", false);
                loopCount = 2;
            }
            for (int i = 0; i < enhanceEffectInit.enhanceMaterialsCount; i++)
            {
                // Numbers start at 1, and each material is offset by its share of the turn.
                UpdateMaterialPosition(currentTime, i + 1, Holder(enhanceEffectInit.getMaterials(i)));
            }
        }

        /// <summary>The object that carries the material's EnhanceGetChildInfo (it or its parent).</summary>
        private static GameObject Holder(GameObject material)
        {
            // A material that carries no EnhanceGetChildInfo and has no parent is returned as it
            // is.
            if (material.GetComponent<EnhanceGetChildInfo>() != null || material.transform.parent == null)
            {
                return material;
            }
            return material.transform.parent.gameObject;
        }

        IEnumerator MaterialsAnimation(bool join)
        {
            // Walks the materials from last to first, one every 1/count real seconds, so the wave
            // lasts about one second. With 4 materials, one starts every 0.25 s.
            for (int i = enhanceEffectInit.enhanceMaterialsCount - 1; i >= 0; i--)
            {
                GameObject material = Holder(enhanceEffectInit.getMaterials(i));
                EnhanceGetChildInfo info = material.GetComponent<EnhanceGetChildInfo>();
                if (join)
                {
                    // The material is brought in front of the card before its sphere flies in.
                    enhanceEffectInit.TargetCardForwardDepth(material);
                    info.MoveSphereEffect();
                    // The end of each sphere's move reports to SphereScaleEffect, which counts the
                    // arrivals.
                    info.effectMove.moveEndDelegate = SphereScaleEffect;
                }
                else
                {
                    info.StartEnhanceSphereAnimation();
                }
                // A realtime wait, matching Update's unscaled clock, so the two keep the same pace
                // whatever the time scale.
                yield return new WaitForSecondsRealtime(1f / enhanceEffectInit.enhanceMaterialsCount);
            }
        }

        /// <summary>
        /// Each arriving sphere grows the idle sphere; the last one starts the card effect.
        /// </summary>
        void SphereScaleEffect()
        {
            // The first arrival only creates the idle sphere, and each later arrival scales it by
            // 1.2. With 4 materials it reaches 1.2³ ≈ 1.73 times its prefab scale on the fourth
            // arrival, which then destroys it.
            if (sphereEffectObject == null)
            {
                sphereEffectObject = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereIdle")) as GameObject;
            }
            else
            {
                sphereEffectObject.transform.localScale *= 1.2f;
            }
            scaleEffectCount++;
            // Equality is tested, so arrivals after the count was reached do not start the card
            // effect again; SetTargetCardAddController is also guarded by handedOver.
            if (scaleEffectCount == enhanceEffectInit.enhanceMaterialsCount)
            {
                Destroy(sphereEffectObject);
                StartCardEffect();
            }
        }

        private void StartCardEffect()
        {
            SetTargetCardAddController();
            // When EnhanceEffectController had to create EnhanceEffectAnimation in the call above,
            // the object carries no Animator and this step does nothing.
            Animator animator = EnhanceEffectAnimation != null ? EnhanceEffectAnimation.GetComponent<Animator>() : null;
            if (animator != null)
            {
                animator.enabled = true;
            }
        }

        /// <summary>
        /// Hides the card for the effect, loads the new character data into it, and wires the
        /// effect's end to the scene's EvolutionResult.
        /// </summary>
        void SetTargetCardAddController()
        {
            // Both the last sphere arrival and SkipEnhanceEffectAnimation call this, and only the
            // first call takes effect.
            if (handedOver)
            {
                return;
            }
            handedOver = true;
            enhanceTargetCardFrame.SetActive(false);
            enhanceTargetCardFrame.transform.localScale = Vector3.zero;
            if (CardUpdateCall != null)
            {
                // The card image's object name is used as the character id for the inventory
                // lookup, and false is passed as activeValue.
                CardUpdateCall(AccountManager.Instance.Account.inventory.FindCharacter(enhanceTargetCardFrame.GetComponent<MainCardFrame>().image.gameObject.name), false);
            }
            EnhanceEffectController controller = EffectController();
            controller.enhanceCard = enhanceTargetCardFrame;
            GameObject skipButton = null;
            // The scene type is read from components on this same object, and the first one found
            // wins. With none of them present the controller gets no animator type and no
            // resultCall, and no skip button is hidden.
            if (GetComponent<Enhancement>() != null)
            {
                controller.SetCardAddAnimator(EnhanceEffectController.EvolutionType.Enhance);
                controller.resultCall = GetComponent<Enhancement>().EvolutionResult;
                skipButton = GetComponent<Enhancement>().skipButton;
            }
            else if (GetComponent<LimitBreakScene>() != null)
            {
                controller.SetCardAddAnimator(EnhanceEffectController.EvolutionType.LimitBreak);
                controller.resultCall = GetComponent<LimitBreakScene>().EvolutionResult;
                skipButton = GetComponent<LimitBreakScene>().skipButton;
            }
            else if (GetComponent<TransmissionScene>() != null)
            {
                controller.SetCardAddAnimator(EnhanceEffectController.EvolutionType.Transmission);
                controller.resultCall = GetComponent<TransmissionScene>().EvolutionResult;
                skipButton = GetComponent<TransmissionScene>().skipButton;
            }
            if (skipButton != null)
            {
                skipButton.SetActive(false);
            }
        }

        /// <summary>
        /// Reuses the controller on EnhanceEffectAnimation and adds one, creating the object too,
        /// only when it is missing, so repeated calls return the same controller.
        /// </summary>
        private EnhanceEffectController EffectController()
        {
            if (EnhanceEffectAnimation == null)
            {
                EnhanceEffectAnimation = new GameObject("EnhanceEffect");
            }
            EnhanceEffectController controller = EnhanceEffectAnimation.GetComponent<EnhanceEffectController>();
            return controller != null ? controller : EnhanceEffectAnimation.AddComponent<EnhanceEffectController>();
        }

        /// <summary>
        /// Ends the circle at once: the materials go, and the effect ends with the result shown.
        /// </summary>
        public void SkipEnhanceEffectAnimation()
        {
            // Stopping by name affects coroutines started with the string overload, which is how
            // Update starts MaterialsAnimation.
            StopCoroutine("MaterialsAnimation");
            SetTargetCardAddController();
            if (sphereEffectObject != null)
            {
                Destroy(sphereEffectObject);
            }
            // Destroys each material's holder, so a parent that carries EnhanceGetChildInfo goes
            // together with its child material.
            foreach (GameObject material in enhanceMaterials)
            {
                if (material != null)
                {
                    Destroy(Holder(material) == material ? material : material.transform.parent.gameObject);
                }
            }
            EffectController().StopAnimation();
            // Setting 4 keeps Update from moving materials or starting either coroutine again.
            loopCount = 4;
        }

        /// <summary>
        /// Places material materialNumber on the circle at time Timevalue (0 to 1 per turn); the
        /// materials are spread evenly and pass behind the card on the far half.
        /// </summary>
        public void UpdateMaterialPosition(float Timevalue, int materialNumber, GameObject material)
        {
            // Position on the turn. Example with 4 materials at Timevalue 0.3: material 1 is at
            // (0.3 + 0.25) % 1 = 0.55 and material 4 at (0.3 + 1) % 1 = 0.3.
            float percentage = (Timevalue + (float)materialNumber / enhanceEffectInit.enhanceMaterialsCount) % 1f;
            // Below 0.5 the material is put behind the card, above 0.5 in front of it, and exactly
            // 0.5 keeps its previous depth.
            if (percentage < 0.5f)
            {
                enhanceEffectInit.TargetCardBackDepth(material);
            }
            else if (percentage > 0.5f)
            {
                enhanceEffectInit.TargetCardForwardDepth(material);
            }
            // An ellipse centred on the world origin: x spans ±materialsHalfDistance/2, starting
            // on the left at percentage 0, and y spans ±0.25. Percentage 0.25 is the top, which
            // lies on the back half, and 0.75 is the bottom.
            float x = -(enhanceEffectInit.materialsHalfDistance / 2) * Mathf.Cos(2 * Mathf.PI * percentage);
            float y = Mathf.Sin(2 * Mathf.PI * percentage) / 4;
            material.transform.position = Vector3.right * x + Vector3.up * y;
        }
    }
}
