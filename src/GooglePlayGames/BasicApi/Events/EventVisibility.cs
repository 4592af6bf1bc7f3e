/*
 * Enumerates two visibility states with explicit values, Hidden 1 and Revealed 2.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}
