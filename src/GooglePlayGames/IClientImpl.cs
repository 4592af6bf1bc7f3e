/*
 * Declares factories for a platform configuration and for a TokenClient per player ID, taking a
 * reset flag.
 */
namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(string playerId, bool reset);
    }
}
