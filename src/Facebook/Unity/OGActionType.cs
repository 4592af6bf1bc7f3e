/*
 * Enumerates three action types, SEND, ASKFOR and TURN, valued 0 to 2.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
