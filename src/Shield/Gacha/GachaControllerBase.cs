/*
 * Base class for the draw-effect controllers. Init stores the objects and callback that subclasses
 * use and clears finished. Subclasses supply Jump and MakeGate. Cloud, Line and Building only
 * switch their serialized objects on, and skip any left unassigned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// What the normal and premium draw effects share: the scene objects that Init hands over, and
    /// the cloud, line and building that their timelines show.
    /// </summary>
    public abstract class GachaControllerBase : MonoBehaviour, IGachaController
    {
        [SerializeField]
        private GameObject cloud;
        [SerializeField]
        private GameObject line;
        [SerializeField]
        private GameObject building;
        [SerializeField]
        private GameObject gateParent;

        protected GameObject uiRoot;
        protected List<CharacterInventoryItem> gachaCharacters;
        protected GameObject cardTemplate;
        protected GameObject touchScreen;
        protected GachaEffector.ResultCall resultDelegate;
        protected bool finished;

        /// <summary>
        /// Falls back to this component's own GameObject when no gate parent is assigned.
        /// </summary>
        protected GameObject GateParent
        {
            get { return this.gateParent != null ? this.gateParent : this.gameObject; }
        }

        public virtual void Init(GameObject uiRoot, List<CharacterInventoryItem> gachaCharacters, GameObject cardTemplate, GameObject touchScreen, GachaEffector.ResultCall resultDelegate)
        {
            this.uiRoot = uiRoot;
            this.gachaCharacters = gachaCharacters;
            this.cardTemplate = cardTemplate;
            this.touchScreen = touchScreen;
            this.resultDelegate = resultDelegate;
            // Reset on every Init, so a controller that is initialised again starts unfinished.
            this.finished = false;
        }

        public abstract void Jump();

        public abstract void MakeGate();

        public void Cloud()
        {
            Show(this.cloud);
        }

        public void Line()
        {
            Show(this.line);
        }

        public void Building()
        {
            Show(this.building);
        }

        /// <summary>
        /// Only activates the object; nothing here deactivates it, so a shown object stays active.
        /// </summary>
        private static void Show(GameObject target)
        {
            if (target != null)
            {
                target.SetActive(true);
            }
        }
    }
}
