namespace Gu2
{
    /// <summary>
    /// Quest kinds as the lobby reads them: NORMAL is the main story, whose missions open in the
    /// normal mission list; every other kind opens in the event list.
    /// </summary>
    public static class GAME_STATE
    {
        public const QuestState NORMAL = QuestState.main;
    }
}
