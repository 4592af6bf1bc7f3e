/*
 * Fills a detail view for one owned character and switches between three tab pages.
 * ShowCharacterDetail stores the character, passes it to whichever card, info, skill and accessory
 * parts are assigned, shows the close button only when isGacha is set, and opens the requested
 * tab. It then starts a coroutine that calls loadCompleteDelegate one frame later. ShowTab keeps
 * the pages and toggles in step by the tab's index, and the tab handlers all route through it.
 */
using UnityEngine;
using Shield.CharacterDetail;

/// <summary>
/// The character detail view: the card, its stats, and tabs for skills and accessories. Used by
/// the character detail scene and after a premium gacha draw.
/// </summary>
public class CharacterDetailPrefab : MonoBehaviour
{
    /// <summary>
    /// The values index tabPages and tabToggles (Character 0, Skill 1, Accessory 2), so the arrays
    /// must be in this order.
    /// </summary>
    public enum TabType
    {
        Character,
        Skill,
        Accessory
    }

    public delegate void LoadCompleteDelegate();

    public LoadCompleteDelegate loadCompleteDelegate;

    [SerializeField] private MainCardFrame card;
    [SerializeField] private BaseCardInfoSetter cardInfo;
    [SerializeField] private SkillDetail skillDetail;
    [SerializeField] private AccessoryDetail accessoryDetail;
    [SerializeField] private GameObject[] tabPages = new GameObject[3];
    [SerializeField] private UIToggle[] tabToggles = new UIToggle[0];
    [SerializeField] private GameObject closeButton;

    public CharacterInventoryItem character { get; private set; }
    public bool isGacha { get; private set; }
    public TabType currentTab { get; private set; }

    /// <summary>
    /// Fills the view for character and opens tab; loadCompleteDelegate runs one frame later,
    /// once it is drawn. From the gacha (isGacha) the view only closes.
    /// </summary>
    public void ShowCharacterDetail(CharacterInventoryItem character, bool isGacha, TabType tab)
    {
        this.character = character;
        this.isGacha = isGacha;
        // The object must be active before StartCoroutine below, since Unity will not start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);
        // With a null character the view still opens on the tab, and the parts keep whatever they
        // showed before.
        if (character != null)
        {
            if (card != null)
            {
                card.SetCard(character, true);
            }
            if (cardInfo != null)
            {
                cardInfo.SetBaseCardInformation(character);
            }
            if (skillDetail != null)
            {
                skillDetail.SetSkillInformation(character);
            }
            if (accessoryDetail != null)
            {
                accessoryDetail.SetData(character);
            }
        }
        if (closeButton != null)
        {
            closeButton.SetActive(isGacha);
        }
        ShowTab(tab);
        StartCoroutine(NotifyLoaded());
    }

    private System.Collections.IEnumerator NotifyLoaded()
    {
        yield return null;
        if (loadCompleteDelegate != null)
        {
            loadCompleteDelegate();
        }
    }

    public void ShowTab(TabType tab)
    {
        currentTab = tab;
        for (int i = 0; i < tabPages.Length; i++)
        {
            if (tabPages[i] != null)
            {
                tabPages[i].SetActive(i == (int)tab);
            }
        }
        // tabToggles starts empty, so no toggle is set unless the array is long enough to reach
        // this index.
        if ((int)tab < tabToggles.Length && tabToggles[(int)tab] != null)
        {
            tabToggles[(int)tab].value = true;
        }
    }

    public void OnCharacterTab()
    {
        ShowTab(TabType.Character);
    }

    public void OnSkillTab()
    {
        ShowTab(TabType.Skill);
    }

    public void OnAccessoryTab()
    {
        ShowTab(TabType.Accessory);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
