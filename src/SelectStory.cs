/*
 * Builds the story and event mission menus in two stages: first a list of parts, then, once a part
 * is chosen, a scrollable list of that part's chapters. StoryAwake or EventAwake sets
 * CurrentTabState, and every later step reads it, as do the template, scroll view and container
 * properties, to choose between story and event objects. Choosing a part slides the part panel out
 * and the chapter panel in. It also starts a coroutine that builds the chapter rows over several
 * frames and anchors each row under the previous one. When isAutoSelectStory is set, MakePart
 * reopens the saved part, and the coroutine then opens the saved chapter and episode before
 * clearing the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;
using Shield.StoryLink;
using Shield.Setting;
using Shield.Story;
using Shield.StoryLink.Struct;

public class SelectStory : MonoBehaviour
{
	/// <summary>
	/// Vertical step between newly created chapter rows and the unit of the chapter scroll math;
	/// startPos is the scroll view's base position and startOffset the clip offset that goes with
	/// it.
	/// </summary>
	private const float CHAPTER_HEIGHT = 150f;
	private const float startOffset = -50f;
	private const float startPos = 180f;

	/// <summary>
	/// Chapter objects made by MakeChapterObject; chapterTransformList holds the same rows and
	/// drives selection and scrolling, and both lists are emptied when the chapter panel closes.
	/// </summary>
	private readonly List<GameObject> chapterObjectList = new List<GameObject>();
	public float partPanelHeight = 300f;
	private readonly List<Transform> chapterTransformList = new List<Transform>();
	/// <summary>
	/// Part rows keyed by partIndex; SelectChapter uses this key to find a chapter's part row
	/// again.
	/// </summary>
	private readonly Dictionary<int, GameObject> partObjectLists = new Dictionary<int, GameObject>();

	private MissionState CurrentTabState;
	private QuestState CurrentStoryState;

	[SerializeField] private SelectMission scene;
	[SerializeField] private PartThumbnail partThumbnail;
	[SerializeField] private ChapterThumbnail chapterThumbnail;
	[SerializeField] private GameObject eventPartThumbnail;
	[SerializeField] private GameObject eventchapterThumbnail;

	[SerializeField] private GameObject part;
	[SerializeField] private GameObject chapter;
	[SerializeField] private GameObject returnArrow;
	[SerializeField] private UIScrollView scrollViewPart;
	[SerializeField] private UIGrid gridPart;
	[SerializeField] private GameObject StoryPartTemplate;
	[SerializeField] private GameObject EventPartTemplate;
	[SerializeField] private UIScrollView scrollViewStoryChapter;
	[SerializeField] private UIScrollView scrollViewEventChapter;
	[SerializeField] private Transform storyChapterContainer;
	[SerializeField] private Transform eventChapterContainer;
	[SerializeField] private GameObject chapterTemplate;
	[SerializeField] private UI2DSprite chapterBackgroundImage;

	private GetNextEventPointReward getNextEventPointReward;

	/// <summary>
	/// Set outside this class; cleared once the saved chapter is reopened, or as soon as the saved
	/// part or chapter is not found.
	/// </summary>
	public static bool isAutoSelectStory = false;
	/// <summary>
	/// Read and reset by EventAwake, so the weekly part opens automatically at most once per
	/// setting.
	/// </summary>
	public static bool autoOpenWeeklyEvent = false;

	[SerializeField]
	private GameObject partTemplate
	{
		get{
			if( CurrentTabState == MissionState.Event ){
				return EventPartTemplate;
			}
			else{
				return StoryPartTemplate;
			}
		}
	}

	private UIScrollView scrollViewChapter
	{
		get
		{
			if ( CurrentTabState == MissionState.Event )
			{
				return scrollViewEventChapter;
			}
			else
			{
				return scrollViewStoryChapter;
			}
		}
	}

	private Transform chapterContainer
	{
		get
		{
			if ( CurrentTabState == MissionState.Event )
			{
				return eventChapterContainer;
			}
			else
			{
				return storyChapterContainer;
			}
		}
	}


	/// <summary>
	/// Rebuilds the part list from scratch for the story tab; the tab must be set first because the
	/// cleanup and build steps read it, and scrollViewChapter then attaches the scroll callbacks to
	/// the story chapter scroll view.
	/// </summary>
	public void StoryAwake()
	{
		CurrentTabState = MissionState.Story;

		DestoryPartObject();
		ReturnToSelectPartStep();
		MakePart();

		scrollViewChapter.onStoppedMoving = RepositionScrollViewChapter;
		scrollViewChapter.onDragFinished = BlockOverScrollView;
	}
    
	/// <summary>
	/// The same rebuild for the event tab, so the callbacks go to the event chapter scroll view;
	/// afterwards it may open the weekly part.
	/// </summary>
	public void EventAwake()
	{
		CurrentTabState = MissionState.Event;

		DestoryPartObject();
		ReturnToSelectPartStep();
		MakePart();

		scrollViewChapter.onStoppedMoving = RepositionScrollViewChapter;
		scrollViewChapter.onDragFinished = BlockOverScrollView;

		// Opens the part titled WeeklyStory, compared ignoring case; when none exists SelectPart
		// receives null and does nothing.
		if ( autoOpenWeeklyEvent ){
			OpenWeeklyEventStory();
			autoOpenWeeklyEvent = false;
		}
	}

	private void DestoryPartObject()
	{
		if( partObjectLists.Count > 0 )
		{
			foreach( GameObject partObject in partObjectLists.Values ) {
				Object.Destroy(partObject);
			}

			partObjectLists.Clear();
		}
	}

	private void Start()
	{
		TurnOnPart();
		TurnOffChapter();
	}

	/// <summary>
	/// Looks for the row whose part equals the saved story's part, reading the row component that
	/// matches the current tab.
	/// </summary>
	private void SelectLatestPart(){
		StoryLinkManager.StorySet latestStory = SceneManager.Instance.GetSavedStory();

		GameObject selectPartObject = null;

		if ( CurrentTabState == MissionState.Story )
		{
			selectPartObject = partObjectLists.Values.ToList().Find( it => it.GetComponent<ItemPart>().part == latestStory.part);
		}
		else
		{
			selectPartObject = partObjectLists.Values.ToList().Find( it => it.GetComponent<EventPart>().part == latestStory.part);
		}

		if (selectPartObject == null)
		{
			isAutoSelectStory = false;
			return;
		}
		
		SelectPart(selectPartObject);
	}

	private void SelectLatestChapter()
	{
		StoryLinkManager.StorySet latestStory = SceneManager.Instance.GetSavedStory();
		
		// Only chapter rows already built by MakeChapterObject can match, which is why this runs
		// at the end of that coroutine.
		Transform ottoChapter = chapterTransformList.Find( it => it.GetComponent<ItemChapter>().chapter == latestStory.chapter );
		
		if( ottoChapter == null )
		{
			isAutoSelectStory = false;
			return; 
		}
		
		SelectChapter( ottoChapter.gameObject );
		
		ItemChapter it_chapter = ottoChapter.GetComponent<ItemChapter>();
		
		GameObject episodeObject = it_chapter.episodeObjectList.Find(it => it.GetComponent<ItemEpisode>().episode == latestStory.episode);
		
		// Episodes are auto-selected only in the story tab, but the flag is cleared in both tabs.
		if( CurrentTabState == MissionState.Story ) {
			it_chapter.SelectEpisode( episodeObject );
		}

		isAutoSelectStory = false;
	}

	private void OpenWeeklyEventStory(){
		GameObject selectPartObject = partObjectLists.Values.ToList().Find( it => string.Compare(it.GetComponent<EventPart>().part.title, "WeeklyStory", true ) == 0 );
	
		SelectPart(selectPartObject);
	}

	/// <summary>
	/// Rows are created in reverse of the manager's order, each toppos lower than the last (170 for
	/// story, 300 for event); the grid then repositions them with its own cellHeight.
	/// </summary>
	private void MakePart()
	{
		IEnumerable<Part> parts = null;

		float toppos = 170;
	
		if ( CurrentTabState == MissionState.Story ) {
			toppos = 170;
			parts = StoryLinkManager.Instance.GetUnlockPart();

			gridPart.cellHeight = 185;
		} else {
			toppos = 300;
			parts = StoryLinkManager.Instance.GetEventPart();
			gridPart.cellHeight = partPanelHeight;
		}
    
		if (parts == null)
		{
			return;
		}

		Vector3 pos = Vector3.zero;

		int i = 0;
		// The template is active only while it is being copied, so the copies start active and the
		// template itself stays hidden.
		partTemplate.SetActive(true);

		foreach (Part part in parts.Reverse())
		{
			GameObject partObject = Instantiate(partTemplate) as GameObject;
			partObject.transform.parent = gridPart.transform;
			partObject.transform.localPosition = pos;
			partObject.transform.localScale = Vector3.one;

			if ( CurrentTabState == MissionState.Story )
			{
				partObject.GetComponent<ItemPart>().Init(part);
			}
			else
			{
				partObject.GetComponent<EventPart>().Init(part);
			}

			// Dictionary.Add throws if two parts share a partIndex.
			partObjectLists.Add(part.partIndex, partObject);

			pos.y -= toppos;
			i++;
		}
		partTemplate.SetActive(false);

		{
			// Scrolling is on only when there are more than 4 story parts or more than 2 event
			// parts; 3 event parts scroll, while 3 story parts leave the scroll view disabled.
			int last_pos = 4;
			if ( CurrentTabState == MissionState.Event )
			{
				last_pos = 2;
			}

			scrollViewPart.enabled = true;
			if ( partObjectLists.Count > last_pos )
			{
				scrollViewPart.ResetPosition();
				gridPart.repositionNow = true;
			}
			else
			{
				scrollViewPart.enabled = false;
				gridPart.repositionNow = true;
			}

			if ( CurrentTabState == MissionState.Story )
			{
				if ( partThumbnail.gameObject.activeSelf == false )
				{ partThumbnail.gameObject.SetActive( true ); }
				if ( eventPartThumbnail.activeSelf == true )
				{ eventPartThumbnail.SetActive( false ); }
				// LastOrDefault is the last part in the manager's order, which is the first row
				// created after reversing.
				partThumbnail.Init(parts.LastOrDefault());
			}
			else
			{
				if ( partThumbnail.gameObject.activeSelf == true )
				{ partThumbnail.gameObject.SetActive( false ); }
				if ( eventPartThumbnail.activeSelf == false )
				{ eventPartThumbnail.SetActive( true ); }
			}

			if( isAutoSelectStory )
			{ SelectLatestPart(); }
		}
	}

	/// <summary>
	/// Registers ReturnToSelectPartStep with the back button, swaps the panels, and builds the
	/// chapters of the part on the clicked row.
	/// </summary>
	public void SelectPart(GameObject partObject)
	{
		if( partObject == null ){
			return;
		}

		BackButtonManager.Instance.PushPopup( partObject, ReturnToSelectPartStep );

		BasePart part = null;

		if ( CurrentTabState == MissionState.Story )
		{ part = partObject.GetComponent<ItemPart>(); }
		else
		{ part = partObject.GetComponent<EventPart>(); }

		TurnOffPart();
		TurnOnChapter();
		MakeChapter(part.part);

		ResetScrollViewPositionRelatedWithChapterList();
    }

	private void ResetScrollViewPositionRelatedWithChapterList()
	{
		var scrllViews = chapter.GetComponentsInChildren<UIScrollView>();

		foreach (var views in scrllViews)
		{
			views.ResetPosition();
		}
	}

	private void MakeChapter(Part selectedPart)
	{
		// Stored in a field because the coroutine reads it; StartCoroutine runs the coroutine up
		// to its first yield straight away, so the field must be set before the call.
		makeSelectedPart = selectedPart;

		StartCoroutine(MakeChapterObject());

		if( selectedPart.missionState == Part.MissionState.Story ) {
			if ( chapterThumbnail.gameObject.activeSelf == false )
			{ chapterThumbnail.gameObject.SetActive( true ); }
			if ( eventchapterThumbnail.activeSelf == true )
			{ eventchapterThumbnail.SetActive( false ); }

			chapterThumbnail.Init( selectedPart );
        }
		else {
			if ( chapterThumbnail.gameObject.activeSelf == true )
			{ chapterThumbnail.gameObject.SetActive( false ); }
			if ( eventchapterThumbnail.activeSelf == false )
			{ eventchapterThumbnail.SetActive( true ); }

			// For event parts in collect state, the thumbnail waits for the server's next point
			// reward and is set in the callback; other event parts get a null reward.
			if( selectedPart.questState == QuestState.collect ) {
				CServer.Instance.Story.GetNextEventPointReward((r)=>{
					getNextEventPointReward = r as GetNextEventPointReward;
					
					eventchapterThumbnail.GetComponent<EventChapterThumbnail>().SetThumbnail(selectedPart, getNextEventPointReward);
				});
			}
			else {
				eventchapterThumbnail.GetComponent<EventChapterThumbnail>().SetThumbnail(selectedPart, null);
			}
		}
	}
	
	Part makeSelectedPart;
	
	private System.Collections.IEnumerator MakeChapterObject()
	{
		IEnumerable<Chapter> chapterList = null;
		// Story parts list their unlocked chapters; event parts list event chapters, or weekly
		// chapters when questState is weekly.
		if( makeSelectedPart.missionState == Part.MissionState.Story ) {
			chapterList = StoryLinkManager.Instance.GetUnlockedChapterByPartIndex(makeSelectedPart.partIndex);
		}
		else {
			if( makeSelectedPart.questState != QuestState.weekly ) {
				chapterList = StoryLinkManager.Instance.GetEventChapterByPartIndex(makeSelectedPart.partIndex);
			}
			else {
				chapterList = StoryLinkManager.Instance.GetEventWeeklyChapterByPartIndex(makeSelectedPart.partIndex);
			}
		}

		Vector3 pos = Vector3.zero;
    
		chapterTransformList.Clear();

		int chapterCount = 0;

		foreach (Chapter chapter in chapterList.Reverse())
		{
			// Weekly parts keep only the chapter whose chapterIndex equals today's local
			// DayOfWeek, with Sunday as 0; on a Wednesday only chapter 3 is built.
			if( makeSelectedPart.questState == QuestState.weekly ) {
				if( chapter.chapterIndex != (int) System.DateTime.Now.DayOfWeek ) {
					continue;
				}
			}

			Transform ittt = (Instantiate (chapterTemplate) as GameObject).transform;
			
			// Each yield lets a frame pass, so each row's creation, parenting, init and anchoring
			// happen on separate frames.
			yield return null;
			
			ittt.parent = chapterContainer.transform;
			chapterObjectList.Add (ittt.gameObject);
			ittt.gameObject.SetActive (true);
			
			yield return null;
			
			ittt.localPosition = pos;			
			ittt.localScale = Vector3.one;
			ittt.GetComponent<ItemChapter> ().Init (makeSelectedPart.partIndex, chapter, makeSelectedPart.questState, makeSelectedPart.mainChapters.Count);
			ittt.GetComponent<ItemChapter> ().GetTiTleLabel.UpdateNGUIText ();
			
			yield return null;
			
			// Added before anchoring so that the next iteration finds this row at index
			// chapterCount - 1.
			chapterTransformList.Add (ittt);

			// The first row has its anchors removed and stays at its local position; each later
			// row's top is anchored to the last episode's mission of the previous row, so an
			// expanded chapter pushes the rows below it down.
			if (chapterCount == 0) {
				UIWidget widget = ittt.GetComponent<UIWidget> ();

				widget.SetAnchor ((GameObject) null, 0, 0, 0, 0); 
				widget.ResetAndUpdateAnchors ();

				yield return null;
			} else {
				UIWidget widget = ittt.GetComponent<UIWidget> ();			

				widget.topAnchor.target = chapterTransformList [chapterCount - 1].GetComponent<ItemChapter> ().GetMissionOfLastEpisode ().transform;
				widget.topAnchor.relative = 0;
				widget.topAnchor.SetVertical (widget.topAnchor.target, 0);
			
				widget.ResetAnchors ();

				yield return null;
			}
			
			// This is only the starting position; for example, the third row starts at y = -300
			// before its anchor moves it.
			pos.y -= CHAPTER_HEIGHT;

			chapterCount++;
		}

		if( isAutoSelectStory )
		{ SelectLatestChapter(); }
	}

	/// <summary>
	/// Closes any other open chapter, toggles the clicked one, then scrolls the view and updates
	/// the thumbnail to match the new open state.
	/// </summary>
	public void SelectChapter(GameObject itemChapter)
	{
		int curIndex = chapterTransformList.IndexOf(itemChapter.transform);
		int openedIndex = FindIndexOfOpendedChapter();

		if (curIndex != openedIndex && openedIndex>=0)
		{
			chapterTransformList[openedIndex].GetComponent<ItemChapter>().OpenAndCloseChapter();
		}

		itemChapter.GetComponent<ItemChapter>().OpenAndCloseChapter();

		openedIndex = FindIndexOfOpendedChapter();

		MoveChapterToTop(curIndex, openedIndex);

		// In the story tab, opening shows the chapter's thumbnail and fades the background to
		// alpha 0.35 over 0.3 s; closing restores the thumbnail of the part found in
		// partObjectLists by GetSelectedPartNumber and fades the background out.
		if( itemChapter.GetComponent<ItemChapter>().chapterOpened ) {
			if( CurrentTabState == MissionState.Story ) {
				chapterThumbnail.Init( itemChapter.GetComponent<ItemChapter>().chapter );
				chapterBackgroundImage.sprite2D = chapterThumbnail.GetCurrentThumbnailImage();
				TweenAlpha.Begin( chapterBackgroundImage.gameObject, 0.30f, 0.35f );
			}
			else {
				eventchapterThumbnail.GetComponent<EventChapterThumbnail>().SetThumbnail( itemChapter.GetComponent<ItemChapter>().chapter.parent );
			}
		}
		else {
			if( CurrentTabState == MissionState.Story ) {
				chapterThumbnail.Init( partObjectLists[itemChapter.GetComponent<ItemChapter>().GetSelectedPartNumber()].GetComponent<ItemPart>().part );
			}
			else {
				eventchapterThumbnail.GetComponent<EventChapterThumbnail>().SetThumbnail( 
					partObjectLists[itemChapter.GetComponent<ItemChapter>().GetSelectedPartNumber()].GetComponent<EventPart>().part );
			}
			TweenAlpha.Begin( chapterBackgroundImage.gameObject, 0.30f, 0f );
		}
    }

	/// <summary>
	/// Moves the panel and shifts its clip offset by the opposite amount, so the visible area stays
	/// in place while the content moves. With an open chapter at index 2, y = 180 + 150 * 3 = 630
	/// and clipOffset.y = -50 - 630 = -680; with none open, y = 330, the same as for an open
	/// chapter at index 0.
	/// </summary>
	private void MoveChapterToTop(int selectedIndex, int openedIndex){
		float contributFactor;

		Vector3 position = scrollViewChapter.transform.localPosition;
    
		if (openedIndex >= 0)
		{
			contributFactor =  startPos + CHAPTER_HEIGHT * (selectedIndex + 1); 
		}
		else
		{
			contributFactor = 330;
		}
    
		position.y = contributFactor; 
    
		scrollViewChapter.transform.localPosition = position;
    
		Vector2 clipOffset = scrollViewChapter.GetComponent<UIPanel>().clipOffset;
		clipOffset.y = startOffset - contributFactor; 
    
		scrollViewChapter.GetComponent<UIPanel>().clipOffset = clipOffset;
	}

	/// <summary>
	/// Returns -1 when no chapter is open.
	/// </summary>
	private int FindIndexOfOpendedChapter(){
		return chapterTransformList.FindIndex( it => it.GetComponent<ItemChapter>().chapterOpened == true );
	}

	public void SelectMission(GameObject eachMission)
	{
		EachMission selectedMission = eachMission.GetComponent<EachMission> ();
    
		// Passes the row's episode, difficulty and AP cost on to the scene.
		scene.selectMission(selectedMission.episode, selectedMission.difficulty, selectedMission.missionData.ConsumeAP);
	}

	public void SelectWeeklyMission( Episode episode, Difficulty difficulty, int consumeAP )
	{
		scene.selectMission( episode, difficulty, consumeAP );
	}

	/// <summary>
	/// Runs when the chapter scroll view stops and clamps its y between 330 and 180 + 150 per
	/// chapter (with 4 chapters, between 330 and 780), moving the clip offset along with it.
	/// </summary>
	void RepositionScrollViewChapter()
	{

		if( chapterTransformList.Count > 0 ) {
			float min = 330f;
			float max = startPos + CHAPTER_HEIGHT * chapterTransformList.Count;
			
			Vector3 position = scrollViewChapter.transform.localPosition;
			
			if( position.y > max ){
				position.y = max;
		
				scrollViewChapter.transform.localPosition = position;
				
				Vector2 clipOffset = scrollViewChapter.GetComponent<UIPanel>().clipOffset;
				clipOffset.y = startOffset - max;
				
				scrollViewChapter.GetComponent<UIPanel>().clipOffset = clipOffset;
			}
			else if( position.y < min ){
				position.y = min;
				
				scrollViewChapter.transform.localPosition = position;
				
				Vector2 clipOffset = scrollViewChapter.GetComponent<UIPanel>().clipOffset;
				clipOffset.y = startOffset - min;
				
				scrollViewChapter.GetComponent<UIPanel>().clipOffset = clipOffset;
			}
		}
	}

	/// <summary>
	/// Runs when a drag ends; while a chapter is open, the view may not scroll past the position
	/// MoveChapterToTop gives that chapter.
	/// </summary>
	void BlockOverScrollView()
	{
		int openedIndex = FindIndexOfOpendedChapter();

		if( openedIndex >= 0 ) {
			float max =  startPos + CHAPTER_HEIGHT * (openedIndex + 1); 

			if( scrollViewChapter.transform.localPosition.y > max ) {
				Vector3 position = scrollViewChapter.transform.localPosition;
				position.y = max;
				
				scrollViewChapter.transform.localPosition = position;
				
				Vector2 clipOffset = scrollViewChapter.GetComponent<UIPanel>().clipOffset;
				clipOffset.y = startOffset - max;
				
				scrollViewChapter.GetComponent<UIPanel>().clipOffset = clipOffset;
			}
		}
	}

	/// <summary>
	/// Springs the object toward pos with a SpringPanel, adding one when it is missing and clearing
	/// any earlier finish callback.
	/// </summary>
	public void Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();

		if (sp == null) { sp = go.AddComponent<SpringPanel>(); }

		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
	}

	/// <summary>
	/// Pops the back-button entry pushed by SelectPart, shows the parts, hides the chapters, and
	/// resets the chapter scroll to the closed position of 330.
	/// </summary>
	public void ReturnToSelectPartStep()
	{
		BackButtonManager.Instance.PopPopup ();

		TurnOnPart();
        TurnOffChapter();
		
		MoveChapterToTop(0, -1);
	}

	/// <summary>
	/// Called when the chapter panel's slide-out tween ends; the null check skips rows that
	/// ChapterObjectDelete has already destroyed.
	/// </summary>
	private void AfterTurnOffChapter()
	{
		foreach (Transform chapterTransform in chapterTransformList)
		{
			if (chapterTransform != null)
			{
				Destroy(chapterTransform.gameObject);
			}
			
		}

		chapterTransformList.Clear();
	}

	private void TurnOnPart()
	{
		if( CurrentTabState == MissionState.Story ) {
			partThumbnail.TurnOn();
		} else {
			eventPartThumbnail.SetActive( true );
		}

		// Brings the part panel back to the origin at full alpha over 0.3 s.
		TweenAlpha.Begin(part, 0.3f, 1f);
        TweenPosition.Begin(part, 0.3f, Vector3.zero);
        
    }

	private void TurnOffPart()
	{
		if( CurrentTabState == MissionState.Story ) {
			partThumbnail.TurnOff();
		} else {
			eventPartThumbnail.SetActive( false );
		}

		TweenAlpha.Begin(part, 0.3f, 0.3f);
        // Slides the part panel 1000 units left and dims it to 0.3.
        TweenPosition.Begin(part, 0.3f, new Vector3(-1000, 0, 0));
    }

	private void TurnOnChapter()
	{
		if( CurrentTabState == MissionState.Story ) {
			chapterThumbnail.TurnOn();
		} else {
			eventchapterThumbnail.SetActive( true );
		}

		returnArrow.SetActive(true);
		TweenAlpha.Begin(chapter, 0.3f, 1f);
        TweenPosition tp = TweenPosition.Begin(chapter, 0.3f, Vector3.zero);
        // TweenPosition.Begin reuses the tween on chapter, so clearing here removes the
        // AfterTurnOffChapter callback left by TurnOffChapter, which would otherwise destroy the
        // new rows when this slide-in ends.
        tp.onFinished.Clear();
	}

	private void TurnOffChapter()
	{
		chapterThumbnail.TurnOff ();
		eventchapterThumbnail.SetActive( false );

		// Chapter rows are destroyed at once; AfterTurnOffChapter empties the transform list when
		// the slide to x = 1000 finishes.
		ChapterObjectDelete();
		returnArrow.SetActive(false);
		TweenAlpha.Begin(chapter, 0.3f, 0.3f);
		TweenAlpha.Begin(chapterBackgroundImage.gameObject, 0.3f, 0f);
        TweenPosition tp = TweenPosition.Begin(chapter, 0.3f, new Vector3(1000, 0, 0));
        tp.onFinished.Add(new EventDelegate(AfterTurnOffChapter));
    }

	private void ChapterObjectDelete()
	{
        if(chapterObjectList.Count > 0)
        {
        	foreach (GameObject itt in chapterObjectList)
        	{
                if (itt != null)
                {
                    Destroy(itt);
                }
        	}
            
            chapterObjectList.Clear();
        }
    }
}
