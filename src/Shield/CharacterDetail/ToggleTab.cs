/*
 * Restyles one tab from its UIToggle state whenever Click runs. An off tab shrinks to the OFF
 * heights with black backgrounds and gray text, and an on tab grows to the ON heights with white
 * backgrounds and white text. When on, the tab also sets the title texture from its own sprite and
 * points the description's RecursiveLocalize at its own key. So the tab that was last switched on
 * decides which title and description are shown.
 */
using UnityEngine;

namespace Shield.CharacterDetail
{
    public class ToggleTab : MonoBehaviour
    {
        #region Serialized variables
        [SerializeField] private UIToggle thisToggle;
        [SerializeField] private UILabel tabName;
        [SerializeField] private UISprite frame;

        [SerializeField] private UISprite backgroundLeft;
        [SerializeField] private UISprite backgroundRight;
        [SerializeField] private UISprite chainLeft;
        [SerializeField] private UISprite chainRight;
        [SerializeField] private UITexture title;
        [SerializeField] private Sprite titleSprite;
        [SerializeField] private GameObject description;
        [SerializeField] private string descriptionKey;
        [SerializeField] private bool isShop;
        #endregion

        #region Private Variables

        /// <summary>
        /// Serialized, so inspector values override these defaults. With the defaults, the on
        /// heights are 34 taller than the off heights in both pairs (128 vs 94, 106 vs 72).
        /// </summary>
        [SerializeField] private int OFF_FRAME_H = 94;
        [SerializeField] private int ON_FRAME_H = 128;
        [SerializeField] private int OFF_BG_H = 72;
        [SerializeField] private int ON_BG_H = 106;

        #endregion
        public void Click()
        {
            // Styling follows the toggle's value as it is at the moment Click runs.
            if (!thisToggle.value)
            {
                // The off branch leaves the title and description alone, so they keep whatever the
                // last activated tab set.
                frame.height = OFF_FRAME_H;
                backgroundLeft.height = OFF_BG_H;
                backgroundRight.height = OFF_BG_H;
                backgroundLeft.color = Color.black;
                backgroundRight.color = Color.black;
                tabName.color = Color.gray;
                tabName.gradientBottom = new Color(0, 0, 0);
            }
            else
            {
                frame.height = ON_FRAME_H;
                backgroundLeft.height = ON_BG_H;
                backgroundRight.height = ON_BG_H;
                backgroundLeft.color = Color.white;
                backgroundRight.color = Color.white;
                tabName.color = Color.white;
                // Only shop tabs get a yellow bottom gradient when on; every other case uses
                // black.
                if (isShop)
                    tabName.gradientBottom = Color.yellow;
                else
                    tabName.gradientBottom = new Color(0, 0, 0);
                
                if (title != null)
                {
                    // The sprite's whole texture is assigned, and DimensionsTool is then applied
                    // to the title by height.
                    title.mainTexture = titleSprite.texture;
                    DimensionsTool.MakeDimensionsOnHeight(title);
                }
                if (description != null)
                {
                    description.GetComponent<RecursiveLocalize>().key = descriptionKey;
                    // OnLocalize is invoked right after the key changes rather than left to a
                    // later localize pass.
                    description.GetComponent<RecursiveLocalize>().OnLocalize();
                }
            }
        }
    }
}
