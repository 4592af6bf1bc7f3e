using UnityEngine;

/// <summary>
/// Pages of a horizontal scroll view with left and right arrows (the deck pages): works out the
/// page in view and slides one page on an arrow tap, telling its PageSelect.
/// </summary>
public class SlideSelect : MonoBehaviour
{
    public UIScrollView scrollView;
    public GameObject Left;
    public GameObject Right;
    public float pageWidth = 720f;
    public int pageCount = 3;

    [System.NonSerialized] public PageSelect pager;

    /// <summary>The page nearest the view's centre, from the scroll view's offset.</summary>
    public int CalculateCurrentSelect()
    {
        Transform view = scrollView != null ? scrollView.transform : transform;
        int page = Mathf.RoundToInt(-view.localPosition.x / pageWidth);
        return System.Math.Clamp(page, 0, System.Math.Max(0, pageCount - 1));
    }

    public void GoLeft()
    {
        MoveTo(CalculateCurrentSelect() - 1);
    }

    public void GoRight()
    {
        MoveTo(CalculateCurrentSelect() + 1);
    }

    public void MoveTo(int page)
    {
        page = System.Math.Clamp(page, 0, System.Math.Max(0, pageCount - 1));
        Transform view = scrollView != null ? scrollView.transform : transform;
        Vector3 position = view.localPosition;
        view.localPosition = new Vector3(-page * pageWidth, position.y, position.z);
        if (scrollView != null && scrollView.panel != null)
        {
            // The clip window moves against the view so the content stays under it.
            scrollView.panel.clipOffset = new Vector2(page * pageWidth, scrollView.panel.clipOffset.y);
        }
        if (pager != null)
        {
            pager.UpdatePage(page);
        }
    }
}
