namespace Shield.Story
{
    /// <summary>
    /// The event kinds of a story script ("SelectEvent" in the data files).
    /// </summary>
    public enum StoryEvent
    {
        CharacterCreate,
        CharacterDestroy,
        CharacterEffect,
        BackgroundCreate,
        BackgroundDestroy,
        BackgroundEffect,
        BlackOutEffect,
        BackgroundText,
        TalkBox,
        TalkBoxEnable,
        VoiceEffect,
        BGMPlayAndStop
    }
}
