namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// Which kind of game the selected episode starts.
    /// </summary>
    public enum SelectedGame
    {
        Story,
        Raidboss,
        Tutorial
    }
}
