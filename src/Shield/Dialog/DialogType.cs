namespace Shield.Dialog
{
    /// <summary>
    /// The kinds of dialog DialogTools can build.
    /// </summary>
    public enum DialogType
    {
        Alert,
        Confirm,
        SymbolAlert,
        SymbolConfirm,
        ExtendInventory
    }
}
