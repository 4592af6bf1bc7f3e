namespace Shield.EnumSet
{
    /// <summary>
    /// SoundManager channels: background music, sound effects and voices.
    /// </summary>
    public enum SoundType
    {
        BGM,
        SE,
        VoiceSE
    }
}
