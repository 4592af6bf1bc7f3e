namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// The MissionData ids of an episode, one per difficulty.
    /// </summary>
    public class MissionIdForDifficulty
    {
        public string normal;
        public string hard;
        public string ultimate;
    }
}
