/*
 * Delegate reporting a double progress value for an ID, with a bool callback.
 */
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
