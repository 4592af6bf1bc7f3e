/*
 * Turns a story JSON asset into a queue of (StoryEvent, payload) pairs for StoryCall. GetStory
 * builds the asset path. StoryDataLoader loads it as a TextAsset, and StoryDataReader walks the
 * top-level "data" array. For each entry, AddStory deserializes the inner "data" object into the
 * class that matches its "SelectEvent" name. A null result means the asset could not be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace Shield.Story
{
	public class StoryModeLoader
	{
		private const string storyPath = "data/Story/";

		/// <summary>
		/// Replaced on each GetStory call, so a returned queue belongs to that call alone.
		/// </summary>
		public Queue storySequence;

		public Queue GetStory(string storyId, StoryModeState storyModeState)
		{
			storySequence = new Queue();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("data/Story/");
			stringBuilder.Append(storyId);
			stringBuilder.Append("/");
			// The enum is appended by name, so for example id "<id>" with state OP gives
			// "data/Story/<id>/OP".
			stringBuilder.Append(storyModeState);
			if (StoryDataLoader(stringBuilder.ToString()))
			{
				return storySequence;
			}
			return null;
		}

		public bool StoryDataLoader(string storypath)
		{
			// The first Load only tests that the asset exists; the second fetches it and treats it
			// as a TextAsset.
			if (ObjectLoader.Load(storypath))
			{
				TextAsset textAsset = ObjectLoader.Load(storypath) as TextAsset;
				StoryDataReader(textAsset.text);
				return true;
			}
			return false;
		}

		public void StoryDataReader(string text)
		{
			JsonData jsonData = JsonMapper.ToObject<JsonData>(text);
			JsonData jsonData2 = jsonData["data"];
			for (int i = 0; i < jsonData2.Count; i++)
			{
				// The SelectEvent string is converted to a StoryEvent. Events with no case below
				// are read but not queued.
				StoryEvent storyEvent = StringToEnumConverter.Convert<StoryEvent>((string)jsonData2[i]["SelectEvent"]);
				JsonData jsondata = jsonData2[i]["data"];
				switch (storyEvent)
				{
				case StoryEvent.CharacterCreate:
					AddStory<CharacterCraete>(StoryEvent.CharacterCreate, jsondata);
					break;
				case StoryEvent.CharacterDestroy:
					AddStory<CharacterDestroy>(StoryEvent.CharacterDestroy, jsondata);
					break;
				case StoryEvent.CharacterEffect:
					AddStory<CharacterEffect>(StoryEvent.CharacterEffect, jsondata);
					break;
				case StoryEvent.BackgroundCreate:
					AddStory<BackgroundCreate>(StoryEvent.BackgroundCreate, jsondata);
					break;
				case StoryEvent.BackgroundDestroy:
					AddStory<BackgroundDestroy>(StoryEvent.BackgroundDestroy, jsondata);
					break;
				case StoryEvent.BackgroundEffect:
					AddStory<BackgroundEffect>(StoryEvent.BackgroundEffect, jsondata);
					break;
				case StoryEvent.BlackOutEffect:
					AddStory<BlackOutEffect>(StoryEvent.BlackOutEffect, jsondata);
					break;
				case StoryEvent.BackgroundText:
					AddStory<BackgroundText>(StoryEvent.BackgroundText, jsondata);
					break;
				case StoryEvent.TalkBox:
					AddStory<TalkBox>(StoryEvent.TalkBox, jsondata);
					break;
				case StoryEvent.TalkBoxEnable:
					AddStory<TalkBoxEnable>(StoryEvent.TalkBoxEnable, jsondata);
					break;
				case StoryEvent.VoiceEffect:
					AddStory<VoiceEffect>(StoryEvent.VoiceEffect, jsondata);
					break;
				case StoryEvent.BGMPlayAndStop:
					AddStory<BGMPlayAndStop>(StoryEvent.BGMPlayAndStop, jsondata);
					break;
				}
			}
		}

		/// <summary>
		/// The JsonData node is re-serialized to text and mapped onto T by LitJson, so JSON keys
		/// must match T's public field names.
		/// </summary>
		public void AddStory<T>(StoryEvent storyEvent, JsonData jsondata)
		{
			storySequence.Enqueue(new KeyValuePair<StoryEvent, object>(storyEvent, JsonMapper.ToObject<T>(jsondata.ToJson())));
		}
	}
}
