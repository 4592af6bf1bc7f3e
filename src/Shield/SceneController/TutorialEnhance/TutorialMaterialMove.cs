/*
 * Plays the enhancement or limit-break animation. Material cards orbit the target card, then their
 * sphere effects fly into it, and an idle sphere grows with each arrival. After that the target
 * card is reset and the card-add animator calls back into the scene component on this object.
 * Update counts laps of mass seconds of unscaled time. Lap 1 starts the sphere effects, lap 3
 * starts the join, and loopCount 4 ends the orbit. When a TutorialEnhancement component is
 * present, the material objects themselves are moved; otherwise their parents are.
 * SkipButtonActivate must be assigned before Start, and CardUpdateCall before the final step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shield.SceneController.TutorialEnhance
{
    public class TutorialMaterialMove : MonoBehaviour
    {
        public GameObject enhanceTargetCardFrame;
        public GameObject[] enhanceMaterials;
        public GameObject EnhanceEffectAnimation;
        public TutorialEnhanceEffectInit enhanceEffectInit;
        public List<GameObject> sphereEffectList;
        GameObject sphereEffectObject;
        /// <summary>
        /// Invoked once, in Start.
        /// </summary>
        public SkipButton SkipButtonActivate;

        public delegate void SkipButton();

        public delegate void CardUpdate(CharacterInventoryItem enhancedCharacter, bool activeValue = true);
        /// <summary>
        /// Called with activeValue false so the target card is refilled while still hidden.
        /// </summary>
        public CardUpdate CardUpdateCall;

        int loopCount;
        float currentTime;
        /// <summary>
        /// One orbit lap lasts this many seconds of unscaled time, so pausing with timeScale does
        /// not stop it.
        /// </summary>
        float mass = 1.5f;
        /// <summary>
        /// Counts spheres that have arrived at the target, compared in SphereScaleEffect against
        /// the material count.
        /// </summary>
        int ScaleEffectCount = 0;

        float currentPercentage;

        float currentPosition;

        float ypositionHeight;

        EnhanceEffectType enhanceEffectType;

        void Start()
        {
            enhanceEffectInit = new TutorialEnhanceEffectInit(enhanceTargetCardFrame, enhanceMaterials);
            SetSphereEffectObject();
            loopCount = 0;

            SkipButtonActivate();
        }

        void Update()
        {
            // Example at 60 fps: 0.0167 / 1.5 ≈ 0.011 per frame, about 90 frames per lap.
            currentTime += Time.unscaledDeltaTime / mass;

            // Only the fraction is kept, and loopCount counts finished laps.
            if (currentTime > 1)
            {
                currentTime %= 1;
                loopCount++;
            }

            // Timeline: at 1.5 s loopCount reaches 1, the start effects play and it jumps to 2. At
            // 3.0 s it reaches 3, the join starts and it becomes 4. From then on it only grows, so
            // neither phase runs again.
            if (loopCount == 3)
            {
                StartCoroutine("MaterialsAniamtion", EnhanceEffectType.MaterialsJoinEffectAnimation);
                loopCount = 4;
            }

            else
            {
                if (loopCount < 3)
                {
                    if (loopCount == 1)
                    {
                        StartCoroutine("MaterialsAniamtion", EnhanceEffectType.MaterialsStartEffectAnimation);
                        loopCount = 2;
                    }

                    // Material i is offset by (i+1)/count of a lap, which spaces the cards evenly
                    // around the orbit.
                    for (int i = 0; i < enhanceEffectInit.enhanceMaterialsCount; i++)
                    {
                        if (GetComponent<TutorialEnhancement>() != null)
                        {
                            UpdateMaterialPosition(currentTime, i + 1, enhanceEffectInit.getMaterials(i));
                        }

                        else
                        {
                            UpdateMaterialPosition(currentTime, i + 1, enhanceEffectInit.getMaterials(i).transform.parent.gameObject);
                        }
                    }
                }
            }
        }

        enum EnhanceEffectType
        {
            MaterialsStartEffectAnimation,
            MaterialsJoinEffectAnimation,
        }

        // Material Circle Rotation Animation
        IEnumerator MaterialsAniamtion(EnhanceEffectType effectType)
        {
            // Walks from the last material to the first, one every 1/count seconds. Example: 4
            // materials go out 0.25 s apart.
            int tempCount = enhanceEffectInit.enhanceMaterialsCount - 1;

            while (tempCount > -1)
            {
                GameObject material;

                // Uses the object itself when it is an element or card frame, and otherwise its
                // parent. Whichever is picked must carry EnhanceGetChildInfo.
                if (enhanceEffectInit.getMaterials(tempCount).GetComponent<BaseElement>() != null)
                {
                    material = enhanceEffectInit.getMaterials(tempCount);
                }

                else if (enhanceEffectInit.getMaterials(tempCount).GetComponent<MainCardFrame>() != null)
                {
                    material = enhanceEffectInit.getMaterials(tempCount);
                }

                else
                {
                    material = enhanceEffectInit.getMaterials(tempCount).transform.parent.gameObject;
                }


                switch (effectType)
                {
                    case EnhanceEffectType.MaterialsStartEffectAnimation:
                        // Material Effect On
                        material.GetComponent<EnhanceGetChildInfo>().StartEnhanceSphereAnimation();
                        break;

                    case EnhanceEffectType.MaterialsJoinEffectAnimation: 
                        // Material Effect Move
                        enhanceEffectInit.TargetCardForwardDepth(material);
                        material.GetComponent<EnhanceGetChildInfo>().MoveSphereEffect();
                        material.GetComponent<EnhanceGetChildInfo>().effectMove.moveEndDelegate = SphereScaleEffect;
                        break;
                }

                // The float cast keeps the division from being done in integers, which would give
                // 0 for more than one material.
                yield return new WaitForSecondsRealtime((float)1 / enhanceEffectInit.enhanceMaterialsCount);
                tempCount--;
            }
        }

        /// <summary>
        /// Matches sphere effects to materials by index, so sphereEffectList needs at least as many
        /// entries as there are materials.
        /// </summary>
        void SetSphereEffectObject()
        {
            for (int i = 0; i < enhanceEffectInit.enhanceMaterialsCount; i++)
            {
                if (GetComponent<TutorialEnhancement>() != null)
                {
                    enhanceEffectInit.getMaterials(i).GetComponent<EnhanceGetChildInfo>().SphereEffect = sphereEffectList[i];
                }

                else
                {
                    enhanceEffectInit.getMaterials(i).transform.parent.gameObject.GetComponent<EnhanceGetChildInfo>().SphereEffect = sphereEffectList[i];
                }
            }
        }

        /// <summary>
        /// The first arrival creates the idle sphere and each later one grows it by 1.2. With 4
        /// materials the scale reaches 1.728, then the fourth arrival destroys it and hands off to
        /// the card animation.
        /// </summary>
        void SphereScaleEffect()
        {
            if (sphereEffectObject == null)
            {
                sphereEffectObject = Instantiate(ObjectLoader.Load("Prefabs/UI/Enhancement/EnhanceSphereIdle")) as GameObject;
            }
            else
            {
                sphereEffectObject.transform.localScale *= 1.2f;
            }

            ScaleEffectCount++;

            if (ScaleEffectCount == enhanceEffectInit.enhanceMaterialsCount)
            {
                Destroy(sphereEffectObject);

                SetTargetCardAddController();
                // Activate Card Effect Animation
                EnhanceEffectAnimation.GetComponent<Animator>().enabled = true;
            }
        }

        /// <summary>
        /// Hides the target and zeroes its scale, then refills it hidden from the inventory
        /// character named by its image. Finally the controller gets the card and the result
        /// callback of whichever tutorial scene is on this object.
        /// </summary>
        void SetTargetCardAddController()
        {
            // Reset Target Card Data
            enhanceTargetCardFrame.SetActive(false);
            enhanceTargetCardFrame.transform.localScale = Vector3.zero;
            // The card's image object name is used as the character id for the inventory lookup.
            CardUpdateCall(AccountManager.Instance.Account.inventory.FindCharacter(enhanceTargetCardFrame.GetComponent<MainCardFrame>().image.gameObject.name), false);

            EnhanceEffectAnimation.GetComponent<EnhanceEffectController>().enhanceCard = enhanceTargetCardFrame;
            EnhanceEffectAnimation.GetComponent<EnhanceEffectController>().SetCardAddAnimator(EnhanceEffectController.EvolutionType.Enhance);

            if (GetComponent<TutorialEnhancement>() != null)
            {
                EnhanceEffectAnimation.GetComponent<EnhanceEffectController>().resultCall = GetComponent<TutorialEnhancement>().EvolutionResult;

                GetComponent<TutorialEnhancement>().skipButton.SetActive(false);
            }

            else
            {
                EnhanceEffectAnimation.GetComponent<EnhanceEffectController>().resultCall = GetComponent<TutorialLimitBreakScene>().EvolutionResult;

                GetComponent<TutorialLimitBreakScene>().skipButton.SetActive(false);
            }
        }

        // Skip Enhance Effect Animation
        public void SkipEnhanceEffectAnimation()
        {
            // The coroutine is started by its name string, which is what lets this call stop it.
            StopCoroutine("MaterialsAniamtion");

            // Invoke TargetCard Controller
            SetTargetCardAddController();

            if (sphereEffectObject != null)
            {
                Destroy(sphereEffectObject);
            }

            // Enhancement materials are removed at once. Otherwise each material's parent is
            // destroyed, matching the parent objects that were moved.
            if (GetComponent<TutorialEnhancement>() != null)
            {
                foreach(GameObject material in enhanceMaterials)
                {
                    DestroyImmediate(material);
                }
            }

            else
            {
                foreach (GameObject material in enhanceMaterials)
                {
                    Destroy(material.transform.parent.gameObject);
                }
            }

            // Activate EnhanceCardObject
            EnhanceEffectAnimation.GetComponent<EnhanceEffectController>().StopAnimation();

            // Setting 4 stops the orbit and keeps both lap phases from running later.
            loopCount = 4;
        }

        // Materials Circle Animation
        public void UpdateMaterialPosition(float Timevalue, int materialNumber, GameObject material)
        {
            currentPosition = 0;
            ypositionHeight = 0;

            // Example with 4 materials: material 1 at time 0.3 gives 0.3 + 0.25 = 0.55.
            currentPercentage = Timevalue + ((float)materialNumber / enhanceEffectInit.enhanceMaterialsCount);

            if (currentPercentage > 1)
            {
                currentPercentage %= 1;
            }

            // Change Depth
            if (currentPercentage < 0.5f)
            {
                enhanceEffectInit.TargetCardBackDepth(material);
            }

            else if (currentPercentage > 0.5f)
            {
                enhanceEffectInit.TargetCardForwardDepth(material);
            }

            // Percenter of Material Position
            currentPosition = -(enhanceEffectInit.materialsHalfDistance / 2) * Mathf.Cos((2 * Mathf.PI) * currentPercentage);

            // Percenter of Height Position
            ypositionHeight = Mathf.Sin((2 * Mathf.PI) * currentPercentage) / 4;

            Vector3 currentPositon = Vector3.right * currentPosition;
            currentPositon += Vector3.up * ypositionHeight;

            // Sets the world position, with z fixed at 0.
            material.transform.position = currentPositon;
        }
    }
}
