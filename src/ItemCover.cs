using UnityEngine;

/// <summary>
/// The pick mark of an inventory tile: shows the tile's selectCover with a text (pick order or
/// deck slot name) while checked.
/// </summary>
public class ItemCover : MonoBehaviour
{
    public bool isChecked { get; private set; }
    /// <summary>True when the text is the pick order, which is renumbered as picks are released.</summary>
    public bool isNumbered { get; private set; }

    public void Check(string text)
    {
        isChecked = true;
        int number;
        isNumbered = int.TryParse(text, out number);
        GameObject cover = CoverObject();
        if (cover == null)
        {
            return;
        }
        cover.SetActive(true);
        UILabel label = cover.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
    }

    public void Uncheck()
    {
        isChecked = false;
        isNumbered = false;
        GameObject cover = CoverObject();
        if (cover != null)
        {
            cover.SetActive(false);
        }
    }

    private GameObject CoverObject()
    {
        BaseElement element = GetComponent<BaseElement>();
        return element != null ? element.selectCover : null;
    }
}
