/*
 * Shows one tutorial picture in a popup. SetImage turns a screen name into a sprite path under
 * Image/Tutorial/selection and loads it, the close button gets its click handler from the caller,
 * and Close takes the popup off the back-button stack before destroying it.
 */
using System;
using UnityEngine;

public class SelectionTutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject image;
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private GameObject closeButton;

    /// <summary>
    /// Any name without a mapping below is used unchanged as the file name, so a caller may also
    /// pass the file name itself.
    /// </summary>
    public void SetImage(string imageFileName)
    {
        if (imageFileName == "AccessoryExtract")
        {
            imageFileName = "accextract";
        }
        else if (imageFileName == "AccessoryCraftInventory")
        {
            imageFileName = "accmake";
        }
        else if (imageFileName == "CharacterInventory")
        {
            imageFileName = "accequip";
        }
        else if (imageFileName == "SelectMission")
        {
            imageFileName = "quest";
        }
        else if (imageFileName == "Inventory")
        {
            imageFileName = "itemlist";
        }
        else if (imageFileName == "Gacha")
        {
            imageFileName = "gacha";
        }
        else if (imageFileName == "AccessoryEnhancement")
        {
            imageFileName = "accenhancement";
        }
        else if (imageFileName == "Transmission")
        {
            imageFileName = "transmission";
        }
        image.GetComponent<UI2DSprite>().sprite2D = ObjectLoader.Load("Image/Tutorial/selection/" + imageFileName, false) as Sprite;
    }

    public void AddBackgroundTouchEvent(EventDelegate eventDelegate)
    {
        // Despite the method name, the handler goes on the close button's click list, and each
        // call adds one more delegate.
        closeButton.GetComponent<UIButton>().onClick.Add(eventDelegate);
    }

    public void Close()
    {
        BackButtonManager.Instance.PopPopup();
        UnityEngine.Object.Destroy(gameObject);
    }
}
