/*
 * Shows the main-deck characters one at a time as Spine animations. Initialize creates one prefab
 * per non-empty party member, parked at x = -800, and StartAnimation queues a fixed animation
 * sequence on the first one. StartState counts the End events of the current skeleton in stat. On
 * the first event it slides that character in and shows its name. On the seventh it slides the
 * character out, moves the handlers to the next character (wrapping around) and queues the
 * sequence there. OnEnable rebuilds the skeletons when the main deck has changed, and otherwise
 * resets positions and restarts the cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine;

public class MainDeckSpineViewer : MonoBehaviour
{
	private List<SkeletonAnimation> skeletonAnimations;
	private List<GameObject> skeletonObjects;
	private List<Bone> root;

	private int stat;
	private int currentSkeletonIndex;
	private Vector3 pos;
	private Vector3 camPos;

	[SerializeField]
	private Camera cam;
	[SerializeField]
	private UILabel nameLabel;

	private CharacterData characterData;
	private CharacterInventoryItem[] currentParty;

	void Awake()
	{
		// Off-screen start x; one slide of 800 units brings a character from here to 0.
		pos = new Vector3(-800f, 0, 0);
		skeletonObjects = new List<GameObject>();
		skeletonAnimations = new List<SkeletonAnimation>();
		root = new List<Bone>();
		currentSkeletonIndex = 0;
		camPos = Vector3.zero;
		stat = 0;
	}

	void OnEnable()
	{
		// Does nothing until Initialize has stored a party, so the first enable before Initialize
		// is skipped.
		if(currentParty != null && AccountManager.Instance.Account.party != null)
		{
			// Compares against the copy taken in Initialize, element by element.
			if(!currentParty.SequenceEqual(AccountManager.Instance.Account.party.GetMainDeck()))
			{
				currentSkeletonIndex = 0;
				camPos = Vector3.zero;
				stat = 0;
				foreach(GameObject o in skeletonObjects)
				{
					GameObject.Destroy(o);
				}

				skeletonObjects = new List<GameObject>();
				skeletonAnimations = new List<SkeletonAnimation>();
				root = new List<Bone>();
				Initialize(AccountManager.Instance.Account.party.GetMainDeck());
			}
			else
			{
				// The handlers are removed from the current skeleton before the index is reset;
				// otherwise StartAnimation would add a second handler on skeleton 0.
				skeletonAnimations[currentSkeletonIndex].state.End -= StartState;
				skeletonAnimations[currentSkeletonIndex].UpdateLocal -= UpdateCameraPosition;
				currentSkeletonIndex = 0;
				camPos = Vector3.zero;
				stat = 0;
				foreach(GameObject o in skeletonObjects)
				{
					o.transform.localPosition = pos;
				}
				StartAnimation();
			}
		}
	}

	public void Initialize(CharacterInventoryItem[] party)
	{
		foreach(CharacterInventoryItem c in party)
		{
			// Null slots and slots without a template id are skipped, so skeleton indexes count
			// only filled slots.
			if(c==null || string.IsNullOrEmpty(c.templateId))
				continue;

			CreateSkeletonPool(c);
		}
		// A copy of the array is kept, so later changes to the account's array do not change what
		// OnEnable compares against.
		currentParty = (CharacterInventoryItem[]) party.Clone();
		StartAnimation();
	}


	public void AddAnimation(int skeletonIdx)
	{
		// Resets the skeleton to its setup state and dims it to half brightness, then queues eight
		// non-looping entries on track 0 with no delay between them.
		skeletonAnimations[skeletonIdx].Reset();
		SetSkeletonColorToHalf(skeletonAnimations[skeletonIdx]);

		skeletonAnimations[skeletonIdx].state.SetAnimation(0, "idle", false);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "move_02", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "move_03", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "idle", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "move_03", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "move_02", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "move_02", false, 0);
		skeletonAnimations[skeletonIdx].state.AddAnimation(0, "idle", false, 0);
	}

	public void StartAnimation()
	{
		AddAnimation(0);
		skeletonAnimations[0].state.End += StartState;
	}

	public void CreateSkeletonPool(CharacterInventoryItem character)
	{
		if(string.IsNullOrEmpty(character.templateId))
			return;
		
		characterData = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
		GameObject skelePrefab = Instantiate(ObjectLoader.Load("Prefabs/PlayerCharacters/" + characterData.characterName)) as GameObject;
		if(skelePrefab != null)
		{
			// The display name is picked by the current language index and read back in StartState
			// for the name label.
			skelePrefab.GetComponent<Player_Character>().characterName = characterData.displayName[Locale.GetCurrentLanguageCodeint()];
			// The in-game animation controller is removed so that only this viewer drives the
			// animation.
			Destroy(skelePrefab.GetComponent<Shield.InGame.Character.AnimationController>());
			skelePrefab.transform.parent = gameObject.transform;
			skelePrefab.transform.localPosition = pos;
			skelePrefab.transform.localScale = new Vector3(13f,13f,1f);
			skeletonObjects.Add(skelePrefab);
			
			SkeletonAnimation skeletonAnimation = skelePrefab.GetComponentInChildren<SkeletonAnimation>();
			skeletonAnimations.Add(skeletonAnimation);
		}
	}

	private void SetSkeletonColorToHalf(SkeletonAnimation skeletonAnimation)
	{
		skeletonAnimation.skeleton.r = 0.5f;
		skeletonAnimation.skeleton.g = 0.5f;
		skeletonAnimation.skeleton.b = 0.5f;
	}

	/// <summary>
	/// Wraps to the first character; for example, with 3 objects index 2 becomes 0.
	/// </summary>
	private void SetNextIndex()
	{
		if(currentSkeletonIndex+1>= skeletonObjects.Count)
		{
			currentSkeletonIndex = 0;
		}
		else
		{
			currentSkeletonIndex ++ ;
		}
	}

	/// <summary>
	/// Keeps the camera at camPos on each local update of the current skeleton; camPos is set to
	/// zero by Awake and OnEnable.
	/// </summary>
	private void UpdateCameraPosition(SkeletonAnimation skelAni)
	{
		cam.transform.localPosition = camPos;
	}

	private void StartState(Spine.AnimationState state, int trackIndex)
	{
		stat ++;
		// First End event: the character slides from -800 to 0 and its name is shown.
		if(stat == 1)
		{
			StartCoroutine(MoveCharacterCoroutine(pos, currentSkeletonIndex));
			nameLabel.text = skeletonObjects[currentSkeletonIndex].GetComponent<Player_Character>().characterName;
		}

		// Seventh End event: the character slides from 0 to 800, the counter resets and the
		// handlers move to the next skeleton.
		if(stat == 7)
		{
			StartCoroutine(MoveCharacterCoroutine(Vector3.zero, currentSkeletonIndex));
			skeletonAnimations[currentSkeletonIndex].state.End -= StartState;
			skeletonAnimations[currentSkeletonIndex].UpdateLocal -= UpdateCameraPosition;
			stat = 0;
			nameLabel.text = string.Empty;
			SetNextIndex();
			AddAnimation(currentSkeletonIndex);
			skeletonAnimations[currentSkeletonIndex].state.End += StartState;
			skeletonAnimations[currentSkeletonIndex].UpdateLocal += UpdateCameraPosition;
		}
	}
	
	/// <summary>
	/// Moves x linearly by 800 over about a third of a second; for example, a start of -800 ends at
	/// 0 and a start of 0 ends at 800.
	/// </summary>
	IEnumerator MoveCharacterCoroutine(Vector3 startPosition, int skeletonIndex)
	{
		float elapsedTime = 0f;
		float duration = 0.33333334f;
		Vector3 tempPosition = startPosition;
		while (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			tempPosition.x = (elapsedTime / duration) *800f + startPosition.x;
			skeletonObjects[skeletonIndex].transform.localPosition = tempPosition;
			yield return new WaitForEndOfFrame();
		}
		// The last frame can overshoot the duration, so the position is set exactly to start +
		// 800.
		tempPosition.x = startPosition.x + 800f;
		skeletonObjects[skeletonIndex].transform.localPosition = tempPosition;
	}
}
