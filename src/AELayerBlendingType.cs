/// <summary>
/// NORMAL is first, so unset layers blend normally.
/// </summary>
public enum AELayerBlendingType
{
    /// <summary> 通常 </summary>
    NORMAL,
    /// <summary> 加算 </summary>
    ADD
}
