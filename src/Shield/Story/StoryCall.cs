/*
 * Plays a story episode as a queue of events loaded by StoryModeLoader. Update dequeues one event
 * only while no event is running and autoProcess is true. StoryEventDequeue hands each payload to
 * its controller together with EndEvent, which clears startEvent when that controller finishes so
 * the next Update can dequeue again. A payload whose autoProcess is false pauses the flow and
 * shows a button until NextEvent resumes it. When the queue is missing or used up, SkipStory moves
 * to the scene chosen by the selected episode and unloads the story image bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shield.EnumSet;
using Shield.StoryLink.Struct;
using UnityEngine;

namespace Shield.Story
{
	public class StoryCall : MonoBehaviour
	{
		[SerializeField]
		private CharacterController characterController;

		[SerializeField]
		private TalkBoxController talkBoxController;

		[SerializeField]
		private BackgroundController backgroundController;

		[SerializeField]
		private BlackOutController blackOutContoller;

		[SerializeField]
		private SoundController soundController;

		[SerializeField]
		private GameObject autoProcessButton;

		private Action endevent;

		public int storypart = 1;

		public int storychapter = 1;

		public int storyepisode = 1;

		/// <summary>
		/// True while a dispatched event is still running; it stops Update from dequeuing another
		/// event.
		/// </summary>
		private bool startEvent;

		private StoryModeLoader storyModeLoader;

		private StoryStruct storyStruct;

		private Queue storyQueue;

		private GameObject backgroundProduction;

		private GameObject backgroundEffect;

		private GameObject backgroundText;

		private StoryEvent currentEvent;

		private bool autoProcess;

		/// <summary>
		/// Set by SkipStory so that Update does not call it again on every later frame.
		/// </summary>
		private bool storyEnded;

		private void Awake()
		{
			TableManager instance = TableManager.Instance;
			// When the lookup returns its own key, the strings are treated as not yet loaded and
			// the string bag is fetched.
			if (Localization.Get("160000Name") == "160000Name")
			{
				TableManager.Instance.GetStringBag();
			}
			if (Configuration.Instance.EnableAssetBundle)
			{
				ObjectLoader.instance.ReLoadStoryBundle();
			}
			SceneManager.Instance.StartSceneName = "StoryCall";
			Scissor.self.UpdateResolution();
		}

		private void Start()
		{
			TimeManager.Instance.NormalSpeed();
			// Starting with autoProcess true lets the first Update begin dequeuing without any
			// input.
			autoProcess = true;
			startEvent = false;
			storyModeLoader = new StoryModeLoader();
			storyStruct = new StoryStruct(storypart, storychapter, storyepisode);
			storyQueue = storyModeLoader.GetStory(GameData.Instance.selectedEpisode.episodeId, GameData.Instance.selectedEpisode.storyModeState);
			// A missing or empty queue leaves at once. The storyEnded flag set there keeps Update
			// from leaving a second time.
			if (storyQueue == null || storyQueue.Count == 0)
			{
				SkipStory();
			}
			endevent = EndEvent;
			Localization.language = Locale.CurrentLocalString;
			SceneManager.Instance.LoadManager.LoadComplete();
			BackButtonManager.Instance.PushScene(base.gameObject);
		}

		private void Update()
		{
			// The first branch starts the next event. The second ends the story once the queue is
			// null, or is empty while not paused. An empty queue with autoProcess false therefore
			// waits for NextEvent before leaving.
			if (!startEvent && storyQueue != null && storyQueue.Count != 0 && autoProcess)
			{
				startEvent = true;
				// Both text labels are cleared before every event, including events that are not
				// text.
				ResetPage();
				StoryEventDequeue();
			}
			else if (!startEvent && !storyEnded && (storyQueue == null || (storyQueue.Count == 0 && autoProcess)))
			{
				SkipStory();
			}
		}

		private void ResetPage()
		{
			talkBoxController.context.text = null;
			backgroundController.context.text = null;
		}

		private void StoryEventDequeue()
		{
			// Each item is the KeyValuePair<StoryEvent, object> built by StoryModeLoader.AddStory,
			// so the key always matches the payload type cast below.
			KeyValuePair<StoryEvent, object> keyValuePair = (KeyValuePair<StoryEvent, object>)storyQueue.Dequeue();
			switch (keyValuePair.Key)
			{
			case StoryEvent.CharacterCreate:
				// Each controller receives EndEvent before it is called, because some finish
				// inside the call itself; TalkBoxController.Effect does.
				characterController.endevent = EndEvent;
				characterController.Create((CharacterCraete)keyValuePair.Value);
				break;
			case StoryEvent.CharacterDestroy:
				characterController.endevent = EndEvent;
				characterController.CharacterDestory((CharacterDestroy)keyValuePair.Value);
				break;
			case StoryEvent.CharacterEffect:
				characterController.endevent = EndEvent;
				characterController.Effect((CharacterEffect)keyValuePair.Value);
				break;
			case StoryEvent.BackgroundCreate:
				backgroundController.endevent = EndEvent;
				backgroundController.Create((BackgroundCreate)keyValuePair.Value);
				break;
			case StoryEvent.BackgroundDestroy:
				backgroundController.endevent = EndEvent;
				backgroundController.Destroy((BackgroundDestroy)keyValuePair.Value);
				break;
			case StoryEvent.BackgroundEffect:
				backgroundController.endevent = EndEvent;
				backgroundController.Effect((BackgroundEffect)keyValuePair.Value);
				break;
			case StoryEvent.BlackOutEffect:
				blackOutContoller.endevent = EndEvent;
				blackOutContoller.Create((BlackOutEffect)keyValuePair.Value);
				break;
			case StoryEvent.BackgroundText:
				backgroundController.endevent = EndEvent;
				backgroundController.TextPrint((BackgroundText)keyValuePair.Value);
				break;
			case StoryEvent.TalkBox:
				talkBoxController.endevent = EndEvent;
				talkBoxController.TextPrint((TalkBox)keyValuePair.Value);
				break;
			case StoryEvent.TalkBoxEnable:
				talkBoxController.endevent = EndEvent;
				talkBoxController.Effect((TalkBoxEnable)keyValuePair.Value);
				break;
			case StoryEvent.VoiceEffect:
				soundController.endevent = EndEvent;
				soundController.VoiceEffectPlay((VoiceEffect)keyValuePair.Value);
				break;
			case StoryEvent.BGMPlayAndStop:
				soundController.endevent = EndEvent;
				soundController.BGMPlay((BGMPlayAndStop)keyValuePair.Value);
				break;
			}
			// Recorded so that NextEvent knows which text writer to skip.
			currentEvent = keyValuePair.Key;
			// Every payload type derives from AutoProcess, so this cast holds for anything the
			// loader queues.
			AutoProcessCheck((AutoProcess)keyValuePair.Value);
		}

		/// <summary>
		/// Copies the payload's flag into autoProcess. False shows the button, and Update then
		/// waits until NextEvent sets the flag back to true.
		/// </summary>
		public void AutoProcessCheck(AutoProcess autoProcessValue)
		{
			autoProcess = autoProcessValue.autoProcess;
			if (!autoProcess)
			{
				autoProcessButton.SetActive(true);
			}
		}

		/// <summary>
		/// Voice sound is stopped in both cases. While an event runs, TalkBox or BackgroundText
		/// writing jumps to the full text, and that ends the event. When no event runs, auto
		/// processing resumes and the button hides.
		/// </summary>
		public void NextEvent()
		{
			SoundManager.Instance.Stop(SoundType.VoiceSE);
			if (startEvent)
			{
				if (currentEvent == StoryEvent.TalkBox)
				{
					talkBoxController.SkipTextWrite();
				}
				else if (currentEvent == StoryEvent.BackgroundText)
				{
					backgroundController.SkipTextWrite();
				}
			}
			else
			{
				autoProcess = true;
				autoProcessButton.SetActive(false);
			}
		}

		/// <summary>
		/// Controllers call this when their event finishes, which frees Update to dequeue the next
		/// event.
		/// </summary>
		public void EndEvent()
		{
			startEvent = false;
		}

		/// <summary>
		/// The OP state goes to the tutorial or normal game view. Other states go to a lobby, and
		/// the tutorial lobby first resets the scene stack. Every path unloads StoryImageBundle
		/// when asset bundles are enabled and the bundle has a main asset; Unload(true) also
		/// unloads objects loaded from it.
		/// </summary>
		public void SkipStory()
		{
			// Set before anything else so that Update stops re-entering.
			storyEnded = true;
			BackButtonManager.Instance.PopScene();
			SoundManager.Instance.Stop(SoundType.VoiceSE);
			if (GameData.Instance.selectedEpisode.storyModeState == StoryModeState.OP)
			{
				if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Tutorial)
				{
					SceneManager.Instance.GoTo(SceneName.TUTORIALGAMEVIEW);
					if (Configuration.Instance.EnableAssetBundle && ObjectLoader.StoryImageBundle != null && ObjectLoader.StoryImageBundle.mainAsset != null)
					{
						ObjectLoader.StoryImageBundle.Unload(true);
					}
					// Returning here keeps the tutorial from also going to GAMEVIEW.
					return;
				}
				SceneManager.Instance.GoTo(SceneName.GAMEVIEW);
				if (Configuration.Instance.EnableAssetBundle && ObjectLoader.StoryImageBundle != null && ObjectLoader.StoryImageBundle.mainAsset != null)
				{
					ObjectLoader.StoryImageBundle.Unload(true);
				}
			}
			else
			{
				if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Tutorial)
				{
					SceneManager.Instance.SceneStackInit();
					SceneManager.Instance.GoTo(SceneName.TUTORIALLOBBY);
				}
				else
				{
					SceneManager.Instance.GoTo(SceneName.LOBBY);
				}
				if (Configuration.Instance.EnableAssetBundle && ObjectLoader.StoryImageBundle != null && ObjectLoader.StoryImageBundle.mainAsset != null)
				{
					ObjectLoader.StoryImageBundle.Unload(true);
				}
			}
		}
	}
}
