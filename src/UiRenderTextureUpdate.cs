using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Ui render texture update.
/// </summary>
public class UiRenderTextureUpdate : MonoBehaviour
{
    /// <summary>
    /// The page turn.
    /// </summary>
    public UIPageTurnTexture pageTurn;
    public GameObject[] endEffectArray;	
	
    /// <summary>
    /// End effect start.
    /// </summary>
    public void EffectStart()
    {
        // Activates every end effect at once, in array order.
        foreach (var e in endEffectArray)
        {
            e.SetActive(true);
        }

    }
    
    /// <summary>
    /// Start page turn.
    /// </summary>
    public void StartPageTurn()
    {
        StartCoroutine(PageTurnPlay());
    }

    /// <summary>
    /// Pages the turn play.
    /// </summary>
    /// <returns>The turn play.</returns>
    private IEnumerator PageTurnPlay()
    {
        // Pushes UV_x up by 50 every 0.02 s. The loop ends only when an assignment leaves UV_x
        // unchanged.
        float old_value = 0;

        while (true)
        {
            old_value = pageTurn.UV_x;
            pageTurn.UV_x += 50;
            // Each step must be flagged for NGUI to redraw the new UV_x.
            pageTurn.MarkAsChanged();

            if (old_value == pageTurn.UV_x)
                break;


            yield return new WaitForSeconds(0.02f);
        }
    }
}
