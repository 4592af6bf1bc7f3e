/*
 * Page selector for deck editing that records the chosen page and shows the main-deck marker only
 * when that page is the edit scene's main deck.
 */
using UnityEngine;

public class DeckPageSelect : PageSelect
{
    public UISprite MainSprite;
    public DeckEditScene deckEditScene;

    public override void UpdatePage(int index)
    {
        base.UpdatePage(index);
        select = index;
        if (this.deckEditScene.MainDeckNumber == index)
        {
            this.MainSprite.gameObject.SetActive(true);
        }
        else
        {
            this.MainSprite.gameObject.SetActive(false);
        }
    }
}
