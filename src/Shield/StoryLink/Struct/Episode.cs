using Shield.Story;

namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// One episode of a chapter, read from the chapter table; its missions are one per difficulty.
    /// Locked until the server's quest list or a clear opens it.
    /// </summary>
    public class Episode
    {
        public string episodeId;
        public int episodeIndex;
        public string episodeName;
        public string description;
        public string mainImagePath;
        public MissionIdForDifficulty missionIds = new MissionIdForDifficulty();

        public LockState state;
        public EpisodeClearedLevel clearState;
        public QuestState questState;
        public Chapter parent;

        /// <summary>
        /// Set when the episode is chosen: which script and which game it leads to.
        /// </summary>
        public StoryModeState storyModeState;
        public SelectedGame selectedGame;

        public string GetMissionIdByDifficulty(Difficulty difficulty)
        {
            switch (difficulty)
            {
                case Difficulty.Hard:
                    return missionIds.hard;
                case Difficulty.Ultimate:
                    return missionIds.ultimate;
                default:
                    return missionIds.normal;
            }
        }

        /// <summary>
        /// Opening an episode also opens its chapter (and so its part) when they are still locked.
        /// </summary>
        public void UnlockEpisode()
        {
            state = LockState.Unlocked;
            if (parent != null && parent.state == LockState.Locked)
            {
                parent.UnlockChapter();
            }
        }
    }
}
