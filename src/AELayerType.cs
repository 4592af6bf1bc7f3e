/// <summary>
/// Enumerates two layer kinds, COMPOSITION and FOOTAGE, valued 0 and 1.
/// </summary>
public enum AELayerType
{
    COMPOSITION,
    FOOTAGE
}
