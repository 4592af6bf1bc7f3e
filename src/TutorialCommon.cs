/*
 * Runs the tutorial overlay on an NGUI screen. It shows a text-only or image talk box and plays
 * the voice clip mapped to the message key. It spawns finger or arrow pointers next to a target or
 * the BackBoard highlight, and it manages a swipe hint and a BackBoard dimmer, all as children of
 * this object. The next button falls back to FinishTutorial, which tears everything down and then
 * invokes postEventDelegate. SaveTutorialProgress sends progress to the server and sets
 * saveTutorialProgress when the response has no error.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

public class TutorialCommon : MonoBehaviour
{
	/// <summary>
	/// Finger clones fingerTemplate and tilts its "Sprite" child by rotationZ; every other value
	/// clones arrowTemplate with no extra tilt.
	/// </summary>
	public enum LeadShape
	{
		Finger = 0,
		Arrow = 1
	}
	
	public enum Direction
	{
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
	}
	
	[SerializeField] private GameObject talkBox;
	[SerializeField] private RecursiveLocalize talkBoxMessage;
	[SerializeField] private GameObject talkBoxNextButton;

	[SerializeField] private GameObject imageTalkBox;
	[SerializeField] private RecursiveLocalize imageTalkBoxMessage;
	[SerializeField] private GameObject imageTalkBoxImage;
	[SerializeField] private GameObject imageTalkBoxNextButton;
	
	[SerializeField] private GameObject highlightCamera;
	
	public delegate void PostEventDelegate();
	/// <summary>
	/// Invoked by FinishTutorial after all tutorial objects are reset; when it is null, finishing
	/// only resets.
	/// </summary>
	public PostEventDelegate postEventDelegate;
	
	[SerializeField] private GameObject fingerTemplate;
	[SerializeField] private GameObject arrowTemplate;
	
	/// <summary>
	/// Holds every pointer made by CreateLeadObject so DestroyAllLeadObjects can remove them in one
	/// pass.
	/// </summary>
	public List<GameObject> leadObjectList = new List<GameObject>();
	
	/// <summary>
	/// Becomes true only after a save request succeeds; nothing in this class sets it back to
	/// false.
	/// </summary>
	public bool saveTutorialProgress = false;
	
    /// <summary>
    /// Maps talk-box message keys to clip names under "voicesound/"; keys without an entry play no
    /// voice.
    /// </summary>
    public Dictionary<string, string> voiceSoundDataTable;
	
	public Vector3 UpUIAdditionPosition;
	public Vector3 DownUIAdditionPosition;
	
	private GameObject symbolMessage;
	private GameObject ImageSymbolMessage;
	private GameObject SwipeObject;
	/// <summary>
	/// Set by CreateBackBoard; CreateLeadObject with a null target reads its highlightPosition, so
	/// the board must exist before that call.
	/// </summary>
	private GameObject BackBoard;
	
	// Use this for initialization
	void Start()
	{
        // A fresh dictionary here replaces any table that ShowTalkBox built before Start ran.
        voiceSoundDataTable = new Dictionary<string, string>();
        SetVoiceTable();

		// On a tablet DownUIAdditionPosition is (0,-180,0), which CreateLeadObject adds to target
		// positions; on other devices both offsets are zero.
		if(DeviceSettings.IsTablet)
		{
			UpUIAdditionPosition = Vector3.up*180;
			DownUIAdditionPosition = Vector3.down*180;
			
		}
		else
		{
			UpUIAdditionPosition = Vector3.zero;
			DownUIAdditionPosition = Vector3.zero;
		}
	}

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each caller creates a new dictionary before
    /// filling it.
    /// </summary>
    private void SetVoiceTable()
    {
        voiceSoundDataTable.Add("2011", "rin_0008");
        voiceSoundDataTable.Add("2021", "rin_0009");
        voiceSoundDataTable.Add("2022", "rin_0010");
        voiceSoundDataTable.Add("2023", "rin_0011");
        voiceSoundDataTable.Add("2025", "rin_0013");
        voiceSoundDataTable.Add("2026", "rin_0014");
        voiceSoundDataTable.Add("3011", "rin_0017");
        voiceSoundDataTable.Add("3014", "rin_0020");
        voiceSoundDataTable.Add("3015", "rin_0021");
        voiceSoundDataTable.Add("3017", "rin_0023");
        voiceSoundDataTable.Add("3020", "rin_0026");
        voiceSoundDataTable.Add("4014", "rin_0030");
        voiceSoundDataTable.Add("4015", "rin_0031");
        voiceSoundDataTable.Add("4017", "rin_0033");
        voiceSoundDataTable.Add("4018", "rin_0034");
        voiceSoundDataTable.Add("5012", "rin_0036");
        voiceSoundDataTable.Add("5013", "rin_0037");
        voiceSoundDataTable.Add("5014", "rin_0038");
    }

    public void VoicePlayer(string key)
    {
        if (voiceSoundDataTable.ContainsKey(key))
		{
            // For key "2011" this requests "voicesound/rin_0008".
            SoundManager.Instance.VoiceSoundEffectPlay("voicesound/" + voiceSoundDataTable[key], false);               
		}
    }
	
	// When using this style of creating lead object, determine the target position with aligning to the Backboard or the specific gameObject.
	// To use Backboard to set target position, target gameObject should be null
	public void CreateLeadObject(GameObject target, string linkstring, bool ApplyAdditionUI = false)
	{
		string[] linkArray = linkstring.Split(':');
		
		// Fewer than four fields or a wrong first field logs an error and creates nothing.
		if( linkArray.Length < 4 || linkArray[0] != "leadobject" )
		{
			Debug.LogError("Invalid linkstring : " + linkstring);	
			return;
		}
		
		LeadShape shape = StringToEnumConverter.Convert<LeadShape>(linkArray[1], true);
		Direction direction = StringToEnumConverter.Convert<Direction>(linkArray[2], true);
		
		// float.Parse throws on a non-numeric field and follows the current culture's number
		// format.
		float distance = float.Parse(linkArray[3]);
		float localX = 0;
		float localY = 0;
		// The offsets are read only as a pair, so a string with exactly five fields ignores the
		// fifth.
		if( linkArray.Length >= 6 )
		{
			localX = float.Parse(linkArray[4]);
			localY = float.Parse(linkArray[5]);
		}
		
		float rotationZ = 16.6f;
		if( linkArray.Length >= 7 )
		{
			rotationZ = float.Parse(linkArray[6]);
		}
		
		CreateLeadObject(target, shape, direction, distance, localX, localY, rotationZ, ApplyAdditionUI);
	}
	
	/// <summary>
	/// Places one pointer relative to a target's local position or the BackBoard highlight, picks
	/// its template and rotation, and records it in leadObjectList.
	/// </summary>
	public void CreateLeadObject(GameObject target, LeadShape shape, Direction direction, float distance, float localX, float localY,float rotationZ = 16.6f, bool ApplyAdditionUI = false)
	{
		Vector3 targetPos = Vector3.zero;
		string targetName = "noname";
		if(target)
		{
			// The tablet offset is applied when ApplyAdditionUI is false; for a target at
			// (100,200) on a tablet, targetPos becomes (100,20).
			targetPos = target.transform.localPosition + (ApplyAdditionUI ?Vector3.zero : DownUIAdditionPosition);
			targetName = target.name;
		}
		else
		{
			targetPos = BackBoard.GetComponent<BackBoard>().highlightPosition;
			// Shifts the highlight by (-960,-540), so a highlight at (960,540) becomes (0,0).
			targetPos = new Vector3(targetPos.x - 960, targetPos.y - 540, targetPos.z);
			targetName = "BackBoard";
		}

		Vector3 pos = Vector3.zero;
		float angle = 0.0f;
		// Top moves +distance on y at 0°, Bottom moves -distance on y at 180°, Left moves
		// +distance on x at 90°, and Right moves -distance on x at 270°. The final else only
		// catches values outside the four defined members.
		if(direction == Direction.Top)
		{
			pos = new Vector3(targetPos.x, targetPos.y + distance, targetPos.z);
			angle = 0;
		}
		else if(direction == Direction.Bottom)
		{
			pos = new Vector3(targetPos.x, targetPos.y - distance, targetPos.z);
			angle = 180;
		}
		else if(direction == Direction.Left)
		{
			pos = new Vector3(targetPos.x + distance, targetPos.y, targetPos.z);
			angle = 90;
		}
		else if(direction == Direction.Right)
		{
			pos = new Vector3(targetPos.x - distance, targetPos.y, targetPos.z);
			angle = 270;		
		}
		else
		{
			return;
		}

		GameObject leadObject = null;
		if(shape == LeadShape.Finger)
		{
			leadObject = NGUITools.AddChild(this.gameObject, fingerTemplate);
		}
		else
		{
			leadObject = NGUITools.AddChild(this.gameObject, arrowTemplate);
		}
		
		leadObject.SetActive(true);
		// DestroyLeadObject finds pointers by this name; two pointers for the same target share a
		// name, and a board-based pointer is named "LeadObject_BackBoard".
		leadObject.name = "LeadObject_" + targetName;
		// The local X/Y offset is added here, once, for both target kinds.
		leadObject.transform.localPosition = pos + Vector3.right*localX + Vector3.up*localY;
		leadObject.transform.localEulerAngles = new Vector3(0, 0, angle);

		if(shape == LeadShape.Finger)
		{
			// This tilt is added on top of the parent's direction angle, and the template must
			// have a child named "Sprite".
			leadObject.transform.FindChild("Sprite").transform.localEulerAngles = new Vector3(0, 0, rotationZ);
		}
		
		leadObjectList.Add(leadObject);
	}
	
	public void DestroyLeadObject(GameObject target)
	{
		// If no child has this name, FindChild returns null and reading .gameObject throws.
		GameObject leadObj = transform.FindChild("LeadObject_" + target.name).gameObject;
		leadObjectList.Remove(leadObj);
		Destroy(leadObj);
	}
	
	public void DestroyAllLeadObjects()
	{
		// Destroy takes effect at the end of the frame, but the list is cleared at once so no
		// stale entries remain.
		foreach(var obj in leadObjectList)
		{
			Destroy(obj);
		}
		leadObjectList.Clear();
	}
	
	// talkBox can show by two style, one is text only message and the other is image with text.
	// If image is not null, image talk style will be set.
	public void ShowTalkBox(string key, string image = null, bool isSymbolLabel = false)
	{
        // Covers calls made before Start has built the table.
        if (voiceSoundDataTable == null)
        {
            voiceSoundDataTable = new Dictionary<string, string>();
            SetVoiceTable();
        }
        VoicePlayer(key);
        if (string.IsNullOrEmpty(image))
		{
			// Show text talk box
			talkBox.SetActive(true);
			imageTalkBox.SetActive(false);

            talkBoxMessage.key = key;
			talkBoxMessage.OnLocalize();
			
			// Set style
			talkBoxMessage.GetComponent<UILabel>().enabled = !isSymbolLabel;
			// With isSymbolLabel the plain UILabel is disabled and every child is shown; without
			// it the reverse happens.
			for (int i = 0; i < talkBoxMessage.transform.childCount ; ++i)
			{
				talkBoxMessage.transform.GetChild(i).gameObject.SetActive(isSymbolLabel);
			}

            if (isSymbolLabel)
            {
                talkBoxMessage.transform.GetComponentInChildren<UISymbolLabel>().SetPivot(UISymbolLabel.SymbolLabelPivot.Left);
                // The symbol label is refreshed only when the message has more than one child.
                if (talkBoxMessage.transform.childCount > 1)
                {
                    talkBoxMessage.transform.GetComponentInChildren<UISymbolLabel>().RefreshSymbolLabel();
                }
            }
        }
        else
		{
			// Show image talk box
			talkBox.SetActive(false);
            imageTalkBox.SetActive(true);

            imageTalkBoxMessage.key = key;
			imageTalkBoxMessage.OnLocalize();
			
			// Set style
			imageTalkBoxMessage.GetComponent<UILabel>().enabled = !isSymbolLabel;
			for (int i = 0; i < imageTalkBoxMessage.transform.childCount ; ++i)
			{
				imageTalkBoxMessage.transform.GetChild(i).gameObject.SetActive(isSymbolLabel);
			}
			
			if (isSymbolLabel)
			{
				imageTalkBoxMessage.transform.GetComponentInChildren<UISymbolLabel>().SetPivot(UISymbolLabel.SymbolLabelPivot.Left);
				if (imageTalkBoxMessage.transform.childCount > 1)
				{
					imageTalkBoxMessage.transform.GetComponentInChildren<UISymbolLabel>().RefreshSymbolLabel();			
				}
			}
			
			Sprite sprite = ObjectLoader.Load("Image/Tutorial/" + image, false) as Sprite;
			imageTalkBoxImage.GetComponent<UI2DSprite>().sprite2D = sprite;
			// The image is always sized to 1412 by 720, whatever the loaded sprite's own size.
			imageTalkBoxImage.GetComponent<UI2DSprite>().SetDimensions(1412, 720);
		}
	}
	
	public void SetTalkBoxPosition(float posX, float posY)
	{
		if(talkBox)
		{
			talkBox.transform.localPosition = new Vector3(posX, posY, 0.0f);
		}
	}

	/// <summary>
	/// Undoes SetTalkBoxPosition by returning the text box to its local origin; the image box is
	/// left unchanged.
	/// </summary>
	public void RefreshTalkBoxPosition()
	{
		if(talkBox)
		{
			talkBox.transform.localPosition = Vector3.zero;
		}
	}
	
	public void HideTalkBox()
	{
		if(talkBox)
		{
			talkBox.SetActive(false);	
		}
        if (imageTalkBox)
        {
            imageTalkBox.SetActive(false);
        }
	}
	
	public void ShowNextButton()
	{
		// Both buttons change together, whichever talk box is showing.
		talkBoxNextButton.SetActive(true);
		imageTalkBoxNextButton.SetActive(true);
	}
	
	public void HideNextButton()
	{
		talkBoxNextButton.SetActive(false);
		imageTalkBoxNextButton.SetActive(false);
	}
	
	public void SetNextButtonEvent(EventDelegate eventDelegate)
	{
		// The text box's button is chosen whenever it is itself active, so after ShowNextButton it
		// receives the handler even when the image box is showing.
		GameObject nextButton = talkBoxNextButton.activeSelf ? talkBoxNextButton : imageTalkBoxNextButton;
		nextButton.GetComponent<UIButton>().onClick.Clear();
		
		if(eventDelegate != null)
		{
			nextButton.GetComponent<UIButton>().onClick.Add(eventDelegate);
		}
		
		// When no handler was given, the button falls back to FinishTutorial, so a click always
		// does something.
		if(nextButton.GetComponent<UIButton>().onClick.Count == 0)
		{
			nextButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(()=>
			{
				FinishTutorial();
			}));
		}
	}
	
	public void CreateSwipeObject(Vector3 position)
	{
		// GameObject.Find sees only active objects, so a new instance is made when no active
		// "SwipeObject" exists or the cached field is empty.
		if(GameObject.Find("SwipeObject") == null || SwipeObject == null)
		{
			SwipeObject = NGUITools.AddChild(this.gameObject, ObjectLoader.Load("Prefabs/Tutorial/SwipeObject", false) as GameObject);	
		}
		
		SwipeObject.name = "SwipeObject";
							
		// A position of (0,0,0) places the swipe hint at (-800,-500,0), shown at three times its
		// size.
		SwipeObject.transform.localPosition = position + Vector3.left*800 + Vector3.down*500;
		SwipeObject.transform.localScale = Vector3.one * 3f;
	}
	
	public void DestroySwipeObject()
	{
		if(SwipeObject)
		{
			Destroy(SwipeObject);
		}
		// Cleared at once because Destroy is deferred and the field would otherwise still point at
		// the dying object this frame.
		SwipeObject = null;
	}
	
	public void CreateBackBoard(Vector3 pos, int width = 0, int height = 0)
	{
		if(GameObject.Find("BackBoard") == null || BackBoard == null)
		{
			BackBoard = NGUITools.AddChild(this.gameObject, ObjectLoader.Load("Prefabs/Tutorial/BackBoard", false) as GameObject);	
		}
		 
		BackBoard.name = "BackBoard";
		// Re-running Init on a reused board also restores full alpha and touch handling.
		BackBoard.GetComponent<BackBoard>().Init(pos, width, height);
		BackBoard.GetComponent<BackBoard>().SetAlpha(1.0f);
		BackBoard.GetComponent<BackBoard>().IgnoreTouch(false);
	}
	
	public void IgnoreBackBoardTouch(bool ignoreTouch)
	{
		// Unlike SetBackBoardAlpha this has no null check, so CreateBackBoard must be called
		// first.
		BackBoard.GetComponent<BackBoard>().IgnoreTouch(ignoreTouch);
	}
	
	public void SetBackBoardAlpha(float alpha)
	{
		if(BackBoard)
		{
			BackBoard.GetComponent<BackBoard>().SetAlpha(alpha);	
		}
	}
	
	public void DestroyBackBoard()
	{
		if(BackBoard)
		{
			Destroy(BackBoard);
		}
		BackBoard = null;
	}
	
	public void ResetAllObjects()
	{
		DestroySwipeObject();
		DestroyAllLeadObjects();
		DestroyBackBoard();
		HideTalkBox();
		RefreshTalkBoxPosition();
	}
	
	/// <summary>
	/// Resets before calling the delegate, so the next event starts with no pointers, board, swipe
	/// hint or visible talk box.
	/// </summary>
	public void FinishTutorial()
	{
		Debug.Log("TutorialCommon FinishTutorial()");
		// Reset
		ResetAllObjects();
		
		// Call next event
		if(postEventDelegate != null)
		{
			postEventDelegate();	
		}
	}
	
	public void SaveTutorialProgress(int progress)
	{
		// write the tutorial flag in DB
		CServer.Instance.Tutorial.SaveTutorialProgress(progress, delegate(CResponse r){
			// The callback runs when the response arrives; on error the account and flag stay
			// unchanged.
			if (r.isError == false)
			{
                JsonData data = r.json.FirstArrayData("result");
				// Reads tutorialProgress from the first element of the "result" array and stores
				// it on the local account.
				AccountManager.Instance.Account.tutorialProgress = (int)data["tutorialProgress"];
				
				saveTutorialProgress = true;
			}
		});
	}
}
