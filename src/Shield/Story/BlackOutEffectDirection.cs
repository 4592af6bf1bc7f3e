namespace Shield.Story
{
    /// <summary>
    /// The side a black-out wipe starts from.
    /// </summary>
    public enum BlackOutEffectDirection
    {
        Left,
        Right,
        Up,
        Down,
        LeftUp,
        RightUp
    }
}
