using System.Collections.Generic;
using System.Linq;

namespace Shield.StoryLink.Struct
{
    /// <summary>
    /// A chapter of a story part, read from data/ChapterTables/&lt;chapterId&gt;; holds its episodes
    /// in table order.
    /// </summary>
    public class Chapter
    {
        public string chapterId;
        public int chapterIndex;
        public string title;
        public string description;
        public string mainImagePath;
        public List<Episode> mainEpisode = new List<Episode>();
        public List<Episode> optionalEpisode;

        public LockState state;
        public bool isOptional;
        public Part parent;

        IEnumerable<Episode> AllEpisodes
        {
            get { return optionalEpisode != null ? mainEpisode.Concat(optionalEpisode) : mainEpisode; }
        }

        /// <summary>
        /// Links each episode to this chapter and registers it for lookups by id.
        /// </summary>
        public void InitEpisodeParent()
        {
            foreach (var episode in AllEpisodes)
            {
                episode.parent = this;
                StoryLinkManager.Instance.AddEpisodeSearchTable(episode.episodeId, this);
            }
        }

        /// <summary>
        /// Opens the chapter and its first episode, and the part when it is still locked.
        /// </summary>
        public void UnlockChapter()
        {
            state = LockState.Unlocked;
            var first = mainEpisode.FirstOrDefault(episode => episode.episodeIndex == 1);
            if (first != null && first.state == LockState.Locked)
            {
                first.UnlockEpisode();
            }
            if (parent != null && parent.state == LockState.Locked)
            {
                parent.UnlockPart();
            }
        }

        public IEnumerable<Episode> GetUnlockedEpisodeList()
        {
            return AllEpisodes.Where(episode => episode.state != LockState.Locked).ToList();
        }

        /// <summary>
        /// Sets the episode's clear state and opens it. Clearing the last main episode opens the
        /// next chapter of the part.
        /// </summary>
        public void SetClearedEpisode(string episodeId, int clearState)
        {
            var episode = AllEpisodes.FirstOrDefault(item => item.episodeId == episodeId);
            if (episode == null)
            {
                return;
            }
            episode.clearState = (EpisodeClearedLevel)clearState;
            episode.UnlockEpisode();

            if (episode.clearState != EpisodeClearedLevel.None && parent != null && mainEpisode.Count > 0
                && episode.episodeIndex == mainEpisode.Max(item => item.episodeIndex))
            {
                var next = parent.mainChapters.Values.FirstOrDefault(chapter => chapter.chapterIndex == chapterIndex + 1);
                if (next != null && next.state == LockState.Locked)
                {
                    next.UnlockChapter();
                }
            }
        }

        public void UnlockEpisodeById(string episodeId)
        {
            foreach (var episode in AllEpisodes.Where(item => item.episodeId == episodeId))
            {
                episode.UnlockEpisode();
            }
        }
    }
}
