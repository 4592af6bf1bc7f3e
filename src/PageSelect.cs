/*
 * Drives the page-indicator circles and the left and right arrow buttons for a sliding deck view.
 * Awake hooks the scroll view's momentum event and gives the slide component a reference back to
 * this pager. After each momentum move, or an outside call to UpdatePage(index), the current index
 * is set and every circle's alpha tween is restarted. The arrow buttons are then shown or hidden
 * from that index alone.
 */
using UnityEngine;

public class PageSelect : MonoBehaviour
{
    public GameObject[] circle;				// 페이징 UI

    public UIScrollView selectDeck;			// UI 스크롤뷰
    public SlideSelect slide;				// UIScrollView 컴포넌트 가진 주체

    public int select;				        // 현재까지 진행한 상황
    int count;						        // 전체 페이징 개수

    void Awake()
    {
        count = circle.Length;			// 원 오브젝트 카운트
        select = 0;

        selectDeck.onMomentumMove += UpdateSelect;
        slide.pager = this;
        // Applies page 0 visuals at once, before any scrolling happens.
        UpdatePage();
    }

    void UpdateSelect()
    {
        // The slide component turns the scroll position into the page index.
        select = slide.CalculateCurrentSelect();
        UpdatePage();
    }

    public virtual void UpdatePage(int index)
    {
        select = index;
        UpdatePage();
    }

    void UpdatePage()
    {
        float fFrom = 1.0f;
        float fTo = 1.0f;

        for (int i = 0; i < count; i++)
        {
            if (i == select)
            {
                // The selected circle fades from 0.5 to 1 and the others from 1 to 0.5, so a
                // circle that was already dim briefly jumps to full alpha before fading again.
                fFrom = 0.5f;
                fTo = 1.0f;
            }
            else
            {
                fFrom = 1.0f;
                fTo = 0.5f;
            }

            circle[i].GetComponent<TweenAlpha>().from = fFrom;
            circle[i].GetComponent<TweenAlpha>().to = fTo;
            circle[i].GetComponent<TweenAlpha>().enabled = true;
        }

        switch (select)
        {
            case 0:							// 첫 페이지면 왼쪽 버튼 숨기고
                slide.Left.SetActive(false);
                slide.Right.SetActive(true);
                break;
            case 1:							// 중간에는 좌우 버튼 다 활성화
                slide.Left.SetActive(true);
                slide.Right.SetActive(true);
                break;
            case 2:							// 끝페이지면 오른족 버튼
                slide.Left.SetActive(true);
                slide.Right.SetActive(false);
                break;
            // Any index above 2 shows both arrows.
            default:
                slide.Left.SetActive(true);
                slide.Right.SetActive(true);
                break;
        }
    }
}
