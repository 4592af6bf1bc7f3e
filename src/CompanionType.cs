namespace HaWeb
{
    /// <summary>
    /// Who a companion row shows: a friend (or a friend request) or a stranger offered by the
    /// server.
    /// </summary>
    public enum CompanionType
    {
        Friend,
        Stranger,
    }
}
