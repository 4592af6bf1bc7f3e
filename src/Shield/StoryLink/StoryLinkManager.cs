/*
 * Holds lazily built story-progress state: story tables are turned into lists of main, sub and
 * event parts, and episode ids are mapped to the chapter that owns them. Lookups, unlocking and
 * clear results go either through part/chapter/episode indices or through that id-to-chapter map,
 * which only holds ids registered via AddEpisodeSearchTable. InitialUnlock applies the server's
 * quest list after opening 1-1-1, and GetNextStory ranks every unlocked episode to pick the next
 * one to play.
 */
using Shield.StoryLink.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Shield.StoryLink
{
    /// <summary>
    /// 스토리 개방 상황 및 해금에 대한 매니저
    /// </summary>
    public class StoryLinkManager
    {
        private static StoryLinkManager instance;
        private List<Part> MainStoryList;
        private List<Part> SubStoryList;
        private List<Part> EventStoryList;
        /// <summary>
        /// Maps an episode id to its owning chapter; starts empty in Initialize and gains entries
        /// only through AddEpisodeSearchTable.
        /// </summary>
        private Dictionary<string, Chapter> episodeTables;

        public GetEventOpenListResponse[] eventOpenList;

        public static StoryLinkManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // The field is set before Initialize runs, so any read of Instance during
                    // initialization returns this same object instead of building a second one.
                    instance = new StoryLinkManager();
                    instance.Initialize();
                }

                return instance;
            }
        }

        void Initialize()
        {
            // 데이터 테이블을 읽어들여 모델 데이터로 변환
            episodeTables = new Dictionary<string, Chapter>();

            MainStoryList = GetStoryList(TableManager.Instance.GetTable<MainStoryData>());
            SubStoryList = GetStoryList(TableManager.Instance.GetTable<SubStoryData>());
            EventStoryList = GetStoryList(TableManager.Instance.GetTable<EventStoryData>());
        }
        
        /// <summary>
        /// Opens 1-1-1 (and, through UnlockEpisodeByIndex, the first episode of chapter 1 in every
        /// event part) before applying server clear states; ids not in episodeTables are ignored.
        /// </summary>
        public void InitialUnlock(CResponse response)
        {
            // 초기 퀘스트 1-1-1 개방
            UnlockEpisodeByIndex(1, 1, 1);

            // 보유 중인 퀘스트 정보 조회
            if (!response.isError)
            {
                var res = response as GetQuestListResponse;

                if (res.questList != null)
                {
                    foreach (var item in res.questList)
                    {
                        SetEpisodeClearState(item.questId, item.clearState);
                    }
                }

                if (res.eventQuestList != null)
                {
                    foreach (var item in res.eventQuestList)
                    {
                        SetEpisodeClearState(item.questId, item.clearState);
                    }
                }
            }
        }

        List<Part> GetStoryList(Dictionary<string, IDataStruct> table)
        {
            var list = new List<Part>();

            foreach (var value in table.Values)
            {
                // MainStoryData and SubStoryData get their own Part constructors; any other row is
                // handed to the EventStoryData overload. List order follows the dictionary's
                // enumeration order.
                var item = (StoryData)value;
                if (item is MainStoryData)
                {
                    list.Add(new Part(item as MainStoryData));
                }
                else if (item is SubStoryData)
                {
                    list.Add(new Part(item as SubStoryData));
                }
                else
                {
                    list.Add(new Part(item as EventStoryData));
                }
            }

            return list;
        }

        public IEnumerable<Part> GetUnlockPart()
        {
            // Main parts come before sub parts; the filter is lazy and re-reads each part's state
            // on every enumeration.
            return MainStoryList.Concat(SubStoryList).Where(part => part.state != LockState.Locked);
        }

        public IEnumerable<Part> GetEventPart()
        {
            if(eventOpenList != null)
            {
                // 현재 진행 중인 이벤트 퀘스트만 추출
                var eventOpenData = eventOpenList.Where(eventOpen => eventOpen.startDate < System.DateTime.Now)
                                                 .Where(eventOpen => eventOpen.endDate > System.DateTime.Now);

                // 현재 진행 중인 이벤트에 대한 요일해금 Part 정보 추출
                var weekData = EventStoryList.SelectMany(part => eventOpenData, (part, eventOpen) => new { part, eventOpen })
                                             .Where(a => a.eventOpen.eventType == a.part.questState.ToString())
                                             .Where(a => a.part.partIndex == a.eventOpen.startQuest.part)
                                             .Select(a => a.part);

                // 이벤트 Part 정보에 진행되는 이벤트 정보 삽입
                foreach(var eventdata in eventOpenData)
                {
                    // Matches on partIndex alone, so when two open events start in the same part,
                    // the event enumerated last ends up in eventOpenData.
                    var eventpartdata = weekData.Where(data => data.partIndex == eventdata.startQuest.part);
                    foreach(var part in eventpartdata)
                    {
                        part.eventOpenData = eventdata;
                    }
                }

                // The result is deferred: each enumeration re-reads DateTime.Now and
                // eventOpenList.
                return weekData;
            }

            return null;
        }

        public IEnumerable<Chapter> GetUnlockedChapterByPartIndex(int index)
        {
            // Searches main parts only; the index must exist there, because a missing part leaves
            // part null before mainChapters is read.
            var part = MainStoryList.Where(part => part.partIndex == index).FirstOrDefault();

            var mainChapter = part.mainChapters.Values.Where(chapter => chapter.state != LockState.Locked);
            var optionalChapter = part.optionalChapters.Values.Where(chapter => chapter.state != LockState.Locked);

            // Unlocked main chapters first, then unlocked optional chapters.
            var list = mainChapter.Concat(optionalChapter);
            return list;
        }

        public IEnumerable<Chapter> GetEventChapterByPartIndex(int index)
        {
            var part = EventStoryList.Where(part => part.partIndex == index).FirstOrDefault();

            var mainChapter = part.mainChapters.Values.Where(chapter => chapter.state != LockState.Locked);

            return mainChapter;
        }

        public IEnumerable<Chapter> GetEventWeeklyChapterByPartIndex(int index)
        {
            var part = EventStoryList.Where(part => part.partIndex == index).FirstOrDefault();

            // Unlike GetEventChapterByPartIndex, returns every main chapter regardless of lock
            // state.
            var mainChapter = part.mainChapters.Values.Select(chapter => chapter);

            return mainChapter;
        }

        public class StorySet
        {
            public Part part;
            public Chapter chapter;
            public Episode episode;

            public StorySet(Part part, Chapter chapter, Episode episode)
            {
                this.part = part;
                this.chapter = chapter;
                this.episode = episode;
            }
        }

        /// <summary>
        /// Returns null when no episode is unlocked.
        /// </summary>
        public StorySet GetNextStory()
        {
            List<StorySet> storyList = new List<StorySet>();

            // 1. 개방된 파트를 검색해 
            var unlockedParts = GetUnlockPart();
            foreach (var part in unlockedParts)
            {
                // 2. 개방된 챕터를 검색해
                var unlockedChapters = GetUnlockedChapterByPartIndex(part.partIndex);
                foreach (var chapter in unlockedChapters)
                {
                    // 3. 개방된 스테이지를 검색해
                    var unlockedEpisodes = chapter.GetUnlockedEpisodeList();
                    foreach (var episode in unlockedEpisodes)
                    {
                        storyList.Add(new StorySet(part, chapter, episode));
                    }
                }
            }

            // 개방된 에피소드 리스트에서 가장 우선순위가 높은 항목을 찾아 반환
            var targetStory = storyList.OrderBy(storySet => storySet.episode.clearState).ThenBy(storySet => storySet.part.partIndex).FirstOrDefault();
            return targetStory;
        }

        public void AddEpisodeSearchTable(string episodeId, Chapter parent)
        {
            // The first chapter registered for an id is kept; later registrations of that id are
            // ignored.
            if (!episodeTables.ContainsKey(episodeId))
            {
                episodeTables.Add(episodeId, parent);
            }
        }

        public void SetEpisodeClearState(string episodeId, int difficulty)
        {
            if (episodeTables.ContainsKey(episodeId))
            {
                // The difficulty value is passed to the owning chapter unchanged; unknown ids do
                // nothing.
                episodeTables[episodeId].SetClearedEpisode(episodeId, difficulty);
            }
        }

        public void UnlockEpisodeByIndex(int partIndex, int chapterIndex, int EpisodeIndex)
        {
            var part = MainStoryList.Where(part => part.partIndex == partIndex).FirstOrDefault();
            var chapter = part.mainChapters.Values.Where(chapter => chapter.chapterIndex == chapterIndex).FirstOrDefault();
            // Every main episode with this index is unlocked, not just the first.
            var Episode = chapter.mainEpisode.Where(episode => episode.episodeIndex == EpisodeIndex);
            foreach (var episode in Episode)
            {
                episode.UnlockEpisode();
            }

            // 이벤트 정보가 있을 경우 이벤트 퀘스트 에피소드도 열어준다.
            if (EventStoryList.Count != 0)
            {
                // Runs on every call, so each unlock in the main story also opens episode 1 of
                // chapter 1 in every event part.
                foreach (var part2 in EventStoryList)
                {
                    var chapter2 = part2.mainChapters.Values.Where(chapter => chapter.chapterIndex == 1);
                    var episode2 = chapter2.SelectMany(chapter => chapter.mainEpisode, (chapter, episode) => new { chapter, episode })
                                                    .Where(a => a.episode.episodeIndex == 1)
                                                    .Select(a => a.episode);
                    foreach (var episode in episode2)
                    {
                        episode.UnlockEpisode();
                    }
                }
            }
        }

        public void UnlockEpisodeById(string episodeId)
        {
            if (episodeTables.ContainsKey(episodeId))
            {
                episodeTables[episodeId].UnlockEpisodeById(episodeId);
            }
        }

        public Episode GetEpisodeById(string episodeId)
        {
            if (!episodeTables.ContainsKey(episodeId))
            {
                return null;
            }

            // Main episodes are searched before optional ones, and the optional list is skipped
            // when it is null.
            var episodeList = 
                (episodeTables[episodeId].optionalEpisode != null) ?
                episodeTables[episodeId].mainEpisode.Concat(episodeTables[episodeId].optionalEpisode) : episodeTables[episodeId].mainEpisode;

            var returnEpisode = episodeList.Where(episode => episode.episodeId.Equals(episodeId));
            // Returns the first episode with a matching id, or null if the registered chapter
            // holds none.
            if (returnEpisode.Count() > 0)
            {
                return returnEpisode.First();
            }

            return null;
        }
    }
}
