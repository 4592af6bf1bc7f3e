/*
 * Builds a story part from main story, event or side story data and loads each listed chapter id
 * from its own JSON text asset. Every constructor fills the part's fields, then passes each
 * chapter id to LoadChaptersFromTable and links the returned chapter back to this part. Chapters
 * are split into main and optional dictionaries keyed by id. UnlockPart later opens the part and
 * its first locked chapter.
 */
using System;
using Shield.StoryLink.Struct;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Shield.StoryLink.Struct
{
	public class Part
	{
		/// <summary>
		/// Story parts come from main or side story data, Event parts from event data; Empty is a
		/// part with no data.
		/// </summary>
		public enum MissionState
		{
			Story,
			Event,
			Empty
		}

		/// <summary>
		/// Only the event constructor sets this; the other constructors leave the enum default.
		/// </summary>
		public LockState			state;
		public QuestState			questState;
		public int					partIndex;
		public int 					neededClearPart;
		public string				title;
		public string				backgroundImagePath;
		public string				ImagePath;
		public string				description;
		public MissionState			missionState;
		public Dictionary<string,Chapter>	mainChapters;
		public Dictionary<string, Chapter>	optionalChapters;
		public GetEventOpenListResponse eventOpenData;


		public Part(MainStoryData data)
		{
			partIndex = data.partIndex;
			// Main story parts take no needed-clear part from data; only the side story
			// constructor reads one.
			neededClearPart = -1;
			title = data.title;
			backgroundImagePath = data.backgroundImage;
			description = data.description;
			missionState = MissionState.Story;
			
			mainChapters = new Dictionary<string, Chapter>();
			if (data.chapters != null) {
				foreach (var chapterId in data.chapters) {
					var chapter = LoadChaptersFromTable (chapterId);
					chapter.parent = this;
					chapter.isOptional = false;
					// A duplicated id is still loaded and linked, but only the first chapter for
					// that id is kept.
					if (!mainChapters.ContainsKey (chapterId)) {
						mainChapters.Add (chapterId, chapter);
					}
				}
			}
			
			optionalChapters = new Dictionary<string, Chapter>();
			if (data.optionalChapters != null) {
				foreach (var chapterId in data.optionalChapters) {
					var chapter = LoadChaptersFromTable (chapterId);
					chapter.parent = this;
					chapter.isOptional = true;
					if (!optionalChapters.ContainsKey (chapterId)) {
						optionalChapters.Add (chapterId, chapter);
					}
				}
			}	
		}

		/// <summary>
		/// Event parts start unlocked and never build optionalChapters, so that field stays null
		/// for them.
		/// </summary>
		public Part(EventStoryData data)
		{
			partIndex = data.partIndex;
			neededClearPart = -1;
			title = data.title;
			backgroundImagePath = data.backgroundImage;
			ImagePath = data.Image;
			description = data.description;

			state = LockState.Unlocked;
			missionState = MissionState.Event;
			questState = data.questState;

			mainChapters = new Dictionary<string, Chapter>();
			if (data.chapters != null) {
				foreach (var chapterId in data.chapters) {
					var chapter = LoadChaptersFromTable (chapterId);
					chapter.parent = this;
					chapter.isOptional = false;
					if (!mainChapters.ContainsKey (chapterId)) {
						mainChapters.Add (chapterId, chapter);
					}
				}
			}
		}

		public Part(SubStoryData data)
		{
			// Side story parts carry no part index and no description; their unlock rule comes
			// from needClear.
			partIndex = -1;
			neededClearPart = data.needClear;
			title = data.title;
			backgroundImagePath = data.backgroundImage;
			missionState = MissionState.Story;
			
			mainChapters = new Dictionary<string, Chapter>();
			if (data.chapters != null) {
				foreach (var chapterId in data.chapters) {
					var chapter = LoadChaptersFromTable (chapterId);
					chapter.parent = this;
					chapter.isOptional = false;
					if (!mainChapters.ContainsKey (chapterId)) {
						mainChapters.Add (chapterId, chapter);
					}
				}
			}
			
			optionalChapters = new Dictionary<string, Chapter>();
			if (data.optionalChapters != null) {
				foreach (var chapterId in data.optionalChapters) {
					var chapter = LoadChaptersFromTable (chapterId);
					chapter.parent = this;
					chapter.isOptional = true;
					if (!optionalChapters.ContainsKey (chapterId)) {
						optionalChapters.Add (chapterId, chapter);
					}
				}
			}	
		}
		
		public Chapter LoadChaptersFromTable(string chapterId)
		{
			// For example, the id "c01" loads the asset "data/ChapterTables/c01".
			string name = "data/ChapterTables/" + chapterId;
			// The as cast gives null for a non-TextAsset result, and reading text from null throws
			// on the next line.
			var storyData = ObjectLoader.Load(name, false) as TextAsset;
			
			// Only the first element of the asset's "data" array is used; it is written back to
			// JSON text so JsonMapper can map it onto Chapter.
			var jsonData = JsonMapper.ToObject<JsonData>(storyData.text)["data"][0];
			var json = jsonData.ToJson();
			var chapter = JsonMapper.ToObject<Chapter>(json);
			// Runs before the chapter is returned, so every caller gets a chapter that has had
			// this setup.
			chapter.InitEpisodeParent ();
			return chapter;
		}

		public void UnlockPart()
		{
			state = LockState.Unlocked;
			// Only a still-locked chapter with index 1 matches; if it is already unlocked, only
			// the part's state changes.
			var firstChapter = mainChapters.Values.Where (chapter => chapter.chapterIndex == 1 && chapter.state == LockState.Locked);
			if (firstChapter.Count () > 0) {
				// If several chapters match, only the first in dictionary enumeration order is
				// unlocked.
				firstChapter.First ().UnlockChapter ();
			}
		}
	}
}
