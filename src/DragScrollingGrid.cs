/*
 * Relays NGUI press and drag events from this object to a ScrollingGrid. It also gives the left
 * and right buttons a way to move the grid by one nudge, by replaying a short press, drag and
 * release sequence on the grid. Enabling the object refreshes the grid's child scale.
 */
using UnityEngine;
using System.Collections;

public class DragScrollingGrid : MonoBehaviour
{
    public ScrollingGrid scrollGrid;
    public Transform[] background;

    private bool isDragging = false;

    private void OnPress(bool pressed)
    {
        // Presses are passed on even without the active check that OnDrag uses, so the grid always
        // sees a release.
        scrollGrid.Press(pressed, 0f);
    }

    private void OnDrag(Vector2 delta)
    {
        if (scrollGrid && NGUITools.GetActive(this))
        {
            scrollGrid.Drag(delta);
        }
    }
    //--- 手動でデッキカードを動かす
    //--- Mannually move deck card
    public void GoLeftCard()
    {
        SoundManager.Instance.SoundEffectPlay("sound/SE_0004", false, false, 0);
        if (scrollGrid && NGUITools.GetActive(this))
        {
            StartCoroutine(DragAuto(-1));
        }
    }
    //--- 手動でデッキカードを動かす
    //--- Mannually move deck card
    public void GoRightCard()
    {
        SoundManager.Instance.SoundEffectPlay("sound/SE_0004", false, false, 0);
        if (scrollGrid && NGUITools.GetActive(this))
        {
            StartCoroutine(DragAuto(1));
        }
    }
    //--- 有効化時に子の表示スケールを更新する
    //--- Refresh child scale when enabled
    public void OnEnable()
    {
        if (scrollGrid)
        {
            scrollGrid.UpdateChildScale();
        }
    }


    /// <summary>
    /// Replays a full gesture: press, then a 22-unit horizontal drag, then release. GoLeftCard
    /// passes dir -1, giving a delta of (-22, 0), and GoRightCard gives (22, 0).
    /// </summary>
    private IEnumerator DragAuto(int dir)
    {
        if (isDragging)
            yield break;

        // The flag stays set only while this sequence runs, so a second call made during it exits
        // at the check above.
        isDragging = true;
        scrollGrid.Press(true, 0f);
        scrollGrid.Drag(Vector2.right * dir * 22);
        scrollGrid.Press(false, 0f);
        isDragging = false;
    }

}
