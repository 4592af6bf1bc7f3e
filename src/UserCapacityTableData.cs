/// <summary>
/// What a user rank grants (key: userRank).
/// </summary>
public class UserCapacityTableData : IDataStruct
{
    public int userRank;
    public int AP;

    public override string GetKey()
    {
        return userRank.ToString();
    }
}
