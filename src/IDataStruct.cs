/// <summary>
/// One row of a data table; TableManager keys each row by GetKey().
/// </summary>
public abstract class IDataStruct
{
    public abstract string GetKey();
}
