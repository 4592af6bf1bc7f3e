/*
 * Shows one accessory in the panel: its name, level, an EXP bar and two grids of ability rows.
 * Init blanks every field. SetData(AccessoryData) fills the name and base abilities from a table
 * row. SetData(AccessoryInventoryItem) looks up the item's table row through its templateId, then
 * also fills level, EXP and the item's own bonus stats. Every reference is checked for null, so
 * one component can serve layouts that leave some widgets unassigned. Both grids are emptied
 * before they are refilled, so calling SetData again replaces the old rows instead of adding to
 * them.
 */
using UnityEngine;

/// <summary>
/// 악세서리의 정보 : 이름, 레벨, 능력치 (업그레이드시 레벨 ↑, 능력치 ↑)
/// </summary>
public class AccessoryInfo : MonoBehaviour
{
    public AccessoryElement accessoryElement;
    public UILabel name;
    public UILabel level;
    public UIProgressBar EXPProgressBar;
    public UIGrid baseAbilityGrid;
    public UIGrid additionalAbilityGrid;

    public int baseAbilityFontSize = 45;
    public Color baseAbilityNameColor = Color.white;
    public Color baseAbilityValueColor = Color.white;

    public int additionalAbilityFontSize = 45;
    public Color additionalAbilityNameColor = Color.white;
    public Color additionalAbilityValueColor = Color.white;

    /// <summary>
    /// Resets the view to blank. Both SetData overloads fall back to this when given null input.
    /// The attached accessoryElement is not touched.
    /// </summary>
    public void Init()
    {
        if (name != null)
            name.text = string.Empty;
        if (level != null)
            level.text = string.Empty;
        if (EXPProgressBar != null)
            EXPProgressBar.value = 0f;
        if (baseAbilityGrid != null)
            ClearGrid(baseAbilityGrid);
        if (additionalAbilityGrid != null)
            ClearGrid(additionalAbilityGrid);
    }

    /// <summary>
    /// Fills the name and base abilities from template data only. The name is picked from
    /// displayName by the integer language code. This overload does not write level, EXP or the
    /// additional grid, so those keep whatever they last showed.
    /// </summary>
    public void SetData(AccessoryData accessoryData)
    {
        if (accessoryData == null)
        {
            Init();
            return;
        }
        if (accessoryElement != null)
            accessoryElement.SetData(accessoryData);
        if (name != null)
            name.text = accessoryData.displayName[Locale.GetCurrentLanguageCodeint()];
        if (baseAbilityGrid != null)
        {
            ClearGrid(baseAbilityGrid);
            for (int i = 0; i < accessoryData.ability.Length; i++)
            {
                CreateAbilityLabel(baseAbilityGrid, accessoryData.ability[i], accessoryData.ability[i].value, baseAbilityNameColor, baseAbilityValueColor, baseAbilityFontSize);
            }
            baseAbilityGrid.repositionNow = true;
        }
    }

    //악세서리 추가 옵션 설정
    public void SetData(AccessoryInventoryItem item)
    {
        // A missing item and an item with an empty templateId both blank the view. Otherwise the
        // template row is fetched by that id, and its fields are used below without a null check.
        if (item == null || string.IsNullOrEmpty(item.templateId))
        {
            Init();
            return;
        }

        var accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(item.templateId);

        if (accessoryElement != null)
            accessoryElement.SetData(item);
        if (name != null)
            name.text = accessoryData.displayName[Locale.GetCurrentLanguageCodeint()];
        if (level != null)
            level.text = item.level.ToString();
        // The EXP fill comes from the item's EXP, the template's rank and its selectCapacity
        // string, which is parsed into the accessoryType enum.
        if (EXPProgressBar != null)
            EXPProgressBar.value = CapacityCheck.getAccessoryExpPercentage(item.EXP, accessoryData.rank, StringToEnumConverter.Convert<accessoryType>(accessoryData.selectCapacity, false));
        if (baseAbilityGrid != null)
        {
            ClearGrid(baseAbilityGrid);
            for (int i = 0; i < accessoryData.ability.Length; i++)
            {
                CreateAbilityLabel(baseAbilityGrid, accessoryData.ability[i], accessoryData.ability[i].value, baseAbilityNameColor, baseAbilityValueColor, baseAbilityFontSize);
            }
            // Setting repositionNow after all rows are added makes the UIGrid lay out the new
            // children.
            baseAbilityGrid.repositionNow = true;
        }
        if (additionalAbilityGrid != null)
        {
            ClearGrid(additionalAbilityGrid);
            // The four bonus rows are always requested in this fixed order. Any whose value is 0
            // is skipped, so an item with attackDamage 12 and HP 0 shows only the attack row.
            CreateAbilityLabel(additionalAbilityGrid, "attackDamage", item.attackDamage, additionalAbilityNameColor, additionalAbilityValueColor, additionalAbilityFontSize);
            CreateAbilityLabel(additionalAbilityGrid, "hp", item.HP, additionalAbilityNameColor, additionalAbilityValueColor, additionalAbilityFontSize);
            CreateAbilityLabel(additionalAbilityGrid, "breakAttackDamage", item.breakAttackDamage, additionalAbilityNameColor, additionalAbilityValueColor, additionalAbilityFontSize);
            CreateAbilityLabel(additionalAbilityGrid, "criticalRate", item.criticalRate, additionalAbilityNameColor, additionalAbilityValueColor, additionalAbilityFontSize);
            additionalAbilityGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Adds one ability row under the grid, using the AbilityLabel prefab loaded by path. A value
    /// of 0 adds nothing. This overload labels the row from a table ability entry.
    /// </summary>
    private void CreateAbilityLabel(UIGrid grid, AccessoryData.Ability ability, int value, Color abilityNameColor, Color abilityValueColor, int abilityFontSize)
    {
        if (value == 0)
            return;
        GameObject child = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/AbilityLabel", false) as GameObject);
        child.GetComponent<AccessoryAbilityLabel>().SetData(ability, value, abilityNameColor, abilityValueColor, abilityFontSize);
    }

    /// <summary>
    /// Same as the table-entry overload, but labels the row with a plain ability name string.
    /// </summary>
    private void CreateAbilityLabel(UIGrid grid, string abilityName, int value, Color abilityNameColor, Color abilityValueColor, int abilityFontSize)
    {
        if (value == 0)
            return;
        GameObject child = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/AbilityLabel", false) as GameObject);
        child.GetComponent<AccessoryAbilityLabel>().SetData(abilityName, value, abilityNameColor, abilityValueColor, abilityFontSize);
    }

    private void ClearGrid(UIGrid grid)
    {
        // DestroyImmediate removes the child at once, so childCount drops on every pass. Destroy
        // is deferred to the end of the frame, so with it childCount would stay above zero and
        // this loop would never end.
        while (grid.transform.childCount > 0)
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
    }
}
