/*
 * Sets up the enhancement effect layout. It places the target card at the world origin and every
 * material at a start point, and attaches an EnhanceGetChildInfo so that depths can be compared.
 * The depth methods shift a material's UI widget depths in steps of 50 until EnhanceGetChildInfo
 * reports it in front of or behind the target card. getMaterials returns materials by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shield.SceneController.Enhance
{
    public class EnhanceEffectInit 
    {
        private Vector3 cardFrameWorldPosition = new Vector3(0.0f, 0.0f, 0f);
        /// <summary>
        /// Materials start at x -0.8 and pass through x 0.8.
        /// </summary>
        public Vector3 materialsStartWorldPosition = new Vector3(-0.8f, 0.0f, 0f);
        public Vector3 materialsMiddleWorldPosition = new Vector3(0.8f, 0.0f, 0f);
        private const int foreDepthValue = 50;
        private const int backDepthValue = -50;

        private GameObject enhanceTargetCardFrame;
        private GameObject[] enhanceMaterials;
        private List<UIWidget> enhanceMaterialsStandard;
        
        public int enhanceMaterialsCount;
        public float materialsHalfDistance;


        public EnhanceEffectInit(GameObject cardFrame, GameObject[] materials)
        {
            this.enhanceTargetCardFrame = cardFrame;
            this.enhanceMaterials = materials;
            enhanceMaterialsCount = materials.Length;
            // Example: 0.8 - (-0.8) = 1.6.
            materialsHalfDistance = materialsMiddleWorldPosition.x - materialsStartWorldPosition.x;
            SetPositionEnhanceObjects();
        }

        private void SetPositionEnhanceObjects()
        {
            this.enhanceTargetCardFrame.transform.position = cardFrameWorldPosition;
            this.enhanceTargetCardFrame.AddComponent<EnhanceGetChildInfo>();

            foreach (GameObject material in this.enhanceMaterials)
            {
                material.transform.position = materialsStartWorldPosition;

                // Elements use their frameMaker object as the depth source and main card frames
                // use their Item child. Any other object is handled through its parent, which also
                // receives the info component.
                if (material.GetComponent<BaseElement>() != null)
                {
                    EnhanceGetChildInfo egci = material.AddComponent<EnhanceGetChildInfo>();
                    egci.MaterialObject = material.GetComponent<BaseElement>().frameMaker.gameObject;
                }
                else if (material.GetComponent<MainCardFrame>() != null)
                {
                    EnhanceGetChildInfo egci = material.AddComponent<EnhanceGetChildInfo>();
                    egci.MaterialObject = material.transform.FindChild("Item").gameObject;
                }
                else
                {
                    // In this case the parent is placed at the start point and the material is
                    // centred on it.
                    material.transform.parent.gameObject.transform.position = materialsStartWorldPosition;
                    material.transform.localPosition = Vector3.zero;
                    EnhanceGetChildInfo egci = material.transform.parent.gameObject.AddComponent<EnhanceGetChildInfo>();
                    egci.MaterialObject = material;
                }
            }
        }

        public void DepthAdjustment(UIWidget[] uiWidgets, int changeValue)
        {
            foreach (UIWidget uiWidget in uiWidgets)
            {
                // Adds changeValue to each widget's depth. A negative value moves it back.
                uiWidget.depth += changeValue;
            }
        }

        public void TargetCardForwardDepth(GameObject material)
        {
            // Raises depth by 50 per pass until the state is ForwardTarget. The loop has no other
            // exit.
            while (true)
            {
                if (material.GetComponent<EnhanceGetChildInfo>().CompareUIWidgetDepth().currentDepthState == DepthCompareObject.MaterialDepthState.ForwardTarget)
                    break;
                DepthAdjustment(material.GetComponent<EnhanceGetChildInfo>().uiWidgets, foreDepthValue);
            }
        }

        public void TargetCardBackDepth(GameObject material)
        {
            // Lowers depth by 50 per pass until the state is BackTarget. The loop has no other
            // exit.
            while (true)
            {
                if (material.GetComponent<EnhanceGetChildInfo>().CompareUIWidgetDepth().currentDepthState == DepthCompareObject.MaterialDepthState.BackTarget)
                    break;
                DepthAdjustment(material.GetComponent<EnhanceGetChildInfo>().uiWidgets, backDepthValue);
            }
        }

        public GameObject getMaterials(int number)
        {
            // The index must be in the range 0 to enhanceMaterialsCount - 1.
            return enhanceMaterials[number];

        }
        
    }
}
