/// <summary>
/// Enumerates two footage source kinds, SolidSource and FileSource, valued 0 and 1.
/// </summary>
public enum AEFootageType
{
    SolidSource,
    FileSource
}
