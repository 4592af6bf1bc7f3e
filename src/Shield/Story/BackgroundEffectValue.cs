namespace Shield.Story
{
    /// <summary>
    /// The effect a story script line plays on the background.
    /// </summary>
    public enum BackgroundEffectValue
    {
        None,
        Shake,
        FlashRed,
        FlashBlue,
        FlashYellow,
        IntensiveLine,
        BlowDamage,
        CutDamage,
    }
}
