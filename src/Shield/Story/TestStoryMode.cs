/*
 * Drives a test story scene by playing a queue of story events one at a time. Start loads
 * localization bags and fetches the event queue from StoryModeLoader for EpisodeID and
 * storymodeState. Each frame, Update dequeues the next event only when none is running and
 * auto-advance is on. StoryEventDequeue hands the event's payload to the matching controller along
 * with EndEvent as its endevent callback. Only EndEvent clears startEvent so the next event can
 * begin, and a payload whose AutoProcess flag is false halts advancing until NextEvent is called
 * with no event running.
 */
using UnityEngine;
using System.Collections;

namespace Shield.Story
{

    public class TestStoryMode : MonoBehaviour
    {
        /// <summary>
        /// Serialized episode key; Awake overwrites it when WindowStartScene.MissionID is set,
        /// otherwise the inspector value is used.
        /// </summary>
        public string EpisodeID;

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

        private System.Action endevent;

        /// <summary>
        /// True while an event is playing; set in Update when an event is dequeued, and cleared
        /// only in Start and in EndEvent.
        /// </summary>
        private bool startEvent;

        private StoryModeLoader storyModeLoader;
        private StoryStruct storyStruct;


        /// <summary>
        /// Holds boxed KeyValuePair&lt;StoryEvent, object&gt; items; StoryEventDequeue unboxes each
        /// one, so an item of any other type throws InvalidCastException.
        /// </summary>
        System.Collections.Queue storyQueue;

        public StoryModeState storymodeState;
        GameObject backgroundProduction;
        GameObject backgroundEffect;
        GameObject backgroundText;

        /// <summary>
        /// Kind of the most recently dequeued event, read by NextEvent to decide which controller's
        /// text writing to skip.
        /// </summary>
        StoryEvent currentEvent;

        /// <summary>
        /// When false, Update stops dequeuing and stops calling SkipStory on an empty queue until
        /// NextEvent turns it back on.
        /// </summary>
        bool autoProcess;

        void Awake()
        {
            // Awake runs before Start, so the mission and mode chosen in WindowStartScene are in
            // place before Start fetches the story.
            if (!string.IsNullOrEmpty(WindowStartScene.MissionID))
            {
                EpisodeID = WindowStartScene.MissionID;
                storymodeState = WindowStartScene.storymode;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Resets the game speed through TimeManager.
            TimeManager.Instance.NormalSpeed();

            // String bags must be loaded before any event prints localized text.
            this.SetLocale();
            
            autoProcess = true;
            startEvent = false;
            storyModeLoader = new StoryModeLoader();

            // An episode with no story yields a null or empty queue and goes straight to
            // SkipStory.
            storyQueue = storyModeLoader.GetStory(EpisodeID, storymodeState);
            if (storyQueue == null || storyQueue.Count == 0)
            {
                SkipStory();
            }
            endevent = EndEvent;

            Localization.language = Locale.CurrentLocalString;
        }

        // Update is called once per frame
        void Update()
        {
            // The next event starts only after the previous one called EndEvent (startEvent false)
            // and the last payload allowed auto-advance; ResetPage clears old text first.
            if (!startEvent && storyQueue != null && storyQueue.Count > 0 && autoProcess)
            {
                startEvent = true;
                ResetPage();

                StoryEventDequeue();
            }
            else if (storyQueue == null || (storyQueue.Count == 0 && autoProcess))
            {
                // Reached when the queue is null, or when it is empty with auto-advance on; this
                // runs every frame while that holds, including while a final event is still
                // running.
                SkipStory();
            }
        }

        void ResetPage()
        {
            // Both talk box and background text are blanked so a new event never shows the
            // previous page's text.
            this.talkBoxController.context.text = null;
            this.backgroundController.context.text = null;
        }

        void StoryEventDequeue()
        {
            // Boxed pair from the queue: Key selects the controller, Value is the payload for that
            // controller.
            var current = (System.Collections.Generic.KeyValuePair<StoryEvent, object>)storyQueue.Dequeue();

            switch (current.Key)
            {
                case StoryEvent.CharacterCreate:
                    // Every case assigns EndEvent as the controller's endevent before starting it,
                    // so that controller can signal completion and let Update move on.
                    characterController.endevent = new System.Action(EndEvent);
                    characterController.Create((CharacterCraete)current.Value);
                    break;
                case StoryEvent.CharacterDestroy:
                    characterController.endevent = new System.Action(EndEvent);
                   characterController.CharacterDestory((CharacterDestroy)current.Value);
                    break;
                case StoryEvent.CharacterEffect:
                    characterController.endevent = new System.Action(EndEvent);
                    characterController.Effect((CharacterEffect)current.Value);
                    break;
                case StoryEvent.BackgroundCreate:
                    backgroundController.endevent = new System.Action(EndEvent);
                    backgroundController.Create((BackgroundCreate)current.Value);
                    break;
                case StoryEvent.BackgroundDestroy:
                    backgroundController.endevent = new System.Action(EndEvent);
                    backgroundController.Destroy((BackgroundDestroy)current.Value);
                    break;
                case StoryEvent.BackgroundEffect:
                    backgroundController.endevent = new System.Action(EndEvent);
                    backgroundController.Effect((BackgroundEffect)current.Value);
                    break;
                case StoryEvent.BlackOutEffect:
                    blackOutContoller.endevent = new System.Action(EndEvent);
                    blackOutContoller.Create((BlackOutEffect)current.Value);
                    break;
                case StoryEvent.BackgroundText:
                    backgroundController.endevent = new System.Action(EndEvent);
                    backgroundController.TextPrint((BackgroundText)current.Value);
                    break;
                case StoryEvent.TalkBox:
                    talkBoxController.endevent = new System.Action(EndEvent);
                    talkBoxController.TextPrint((TalkBox)current.Value);
                    break;
                case StoryEvent.TalkBoxEnable:
                    talkBoxController.endevent = new System.Action(EndEvent);
                    talkBoxController.Effect((TalkBoxEnable)current.Value);
                    break;
                case StoryEvent.VoiceEffect:
                    soundController.endevent = new System.Action(EndEvent);
                    soundController.VoiceEffectPlay((VoiceEffect)current.Value);
                    break;
                case StoryEvent.BGMPlayAndStop:
                    soundController.endevent = new System.Action(EndEvent);
                    soundController.BGMPlay((BGMPlayAndStop)current.Value);
                    break;
                // An unknown event kind starts no controller, yet the kind is still recorded and
                // AutoProcessCheck still runs on its payload.
                default:
                    break;
            }

            currentEvent = current.Key;
            // Every payload is cast to AutoProcess, so each payload type must be convertible to
            // AutoProcess or this cast throws.
            AutoProcessCheck((AutoProcess)current.Value);
        }

        /// <summary>
        /// 자동 진행 여부에 대한 확인에 대한 메소드
        /// </summary>
        public void AutoProcessCheck(AutoProcess autoProcessValue)
        {
            // The flag comes from the payload just dequeued, so it governs whether the next event
            // may start on its own.
            this.autoProcess = autoProcessValue.autoProcess;

            if (!autoProcess)
            {
                // Shows the button the player presses to continue; NextEvent hides it again.
                this.autoProcessButton.SetActive(true);
            }
        }

        public void NextEvent()
        {
            // While an event runs, a press only finishes the current text at once for TalkBox and
            // BackgroundText; other kinds ignore it.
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
                // With no event running, a press resumes auto-advance so Update dequeues the next
                // event on the following frame.
                this.autoProcess = true;
                this.autoProcessButton.SetActive(false);
            }

        }

        public void EndEvent()
        {
            // Callback given to each controller; clearing the flag is what lets Update take the
            // next event.
            startEvent = false;
        }

        public void SkipStory()
        {
        }

        void SetLocale()
        {
            // The first bag passes true so LoadCSV starts the localization data; the rest are
            // appended with AddCSVFile, so this call must stay first.
            this.AddStringBag("data/SystemStringBag", true);
            this.AddStringBag("data/MessageStringBag", false);
            this.AddStringBag("data/StoryNameStringBag", false);
            this.AddStringBag("data/BreakSkillDescStringBag", false);
            this.AddStringBag("data/SkillDescStringBag", false);
            this.AddStringBag("data/CharacterDescStringBag", false);
            this.AddStringBag("data/LeaderSkillDescStringBag", false);
            this.AddStringBag("data/AccessoryDescStringBag", false);
            this.AddStringBag("data/StorySynopsisDescStringBag", false);
            this.AddStringBag("data/TutorialStringBag", false);
            Localization.language = Locale.CurrentLocalString;

        }

        public void AddStringBag(string path, bool firstAdd = false)
        {
            // Path is relative to a Resources folder; a missing asset logs an error and that bag
            // is skipped while the others still load.
            TextAsset csvFile = Resources.Load<TextAsset>(path);
            if (csvFile == null)
            {
                Debug.LogError("invalid Localization.csv...");
                return;
            }

            // NGUI Localization reads the CSV bytes directly from the text asset.
            if (firstAdd) Localization.LoadCSV(csvFile.bytes, false);
            else Localization.AddCSVFile(csvFile.bytes, null, false);
        }
    }

}
