/*
 * Pools enemy GameObjects by character name, keeping one unused list and one in-use list per name.
 * Add parks new copies under this object and caps each unused list at five, destroying extras. Get
 * moves the oldest unused copy to the in-use list. CharacterEnd resets a finished enemy's
 * animation, destroys its bar and returns it to the unused list. A name must be added at least
 * once before Get, GenerateCountChecker or CharacterEnd use it, because they index the
 * dictionaries directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyCharacterObjectPool : MonoBehaviour {

	Dictionary<string, List<GameObject>> useCharacterDictionary;
	Dictionary<string, List<GameObject>> unUseCharacterDictionary;
	GameObject TempGameObject;
	int FirstIndex = 0;

	public EnemyCharacterObjectPool()
	{
		useCharacterDictionary = new Dictionary<string, List<GameObject>>();
		unUseCharacterDictionary = new Dictionary<string, List<GameObject>>();
	}

	/// <summary>
	/// Counts the copies still waiting under this name; throws KeyNotFoundException if the name was
	/// never added.
	/// </summary>
	public int GenerateCountChecker(string characterName)
	{
		return unUseCharacterDictionary[characterName].Count;
	}

	/// <summary>
	/// 未使用のゲームオブジェクトを追加します。
	/// </summary>
	/// <param name="characterName">Character name.</param>
	/// <param name="characterObject">Character object.</param>
	public void Add(string characterName, GameObject characterObject)
	{
		if(unUseCharacterDictionary.ContainsKey(characterName))
		{
			// Each name keeps at most five pooled copies; e.g. a sixth copy of one name is
			// destroyed at once.
			if(unUseCharacterDictionary[characterName].Count < 5)
			{
				characterObject.transform.parent = transform;
				characterObject.transform.position = transform.position;
				unUseCharacterDictionary[characterName].Add(characterObject);
			}
			else
			{
				Destroy(characterObject);
			}
		}
		else
		{
			// The first copy of a name creates both lists together, so the in-use list exists
			// whenever the unused list does.
			List<GameObject> tempUseList = new List<GameObject>();
			List<GameObject> tempUnUseList = new List<GameObject>();

			characterObject.transform.parent = transform;
			characterObject.transform.position = transform.position;
			tempUnUseList.Add(characterObject);
			unUseCharacterDictionary.Add(characterName, tempUnUseList);
			useCharacterDictionary.Add(characterName, tempUseList);
		}
	}

	/// <summary>
	/// 未使用のゲームオブジェクトを取得し、使用えどリストに移動する
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="characterName">Character name.</param>
	public GameObject Get(string characterName)
	{
		// Always takes the oldest unused copy. When none remain it logs and returns null.
		if(unUseCharacterDictionary[characterName].Count > 0)
		{
			TempGameObject = unUseCharacterDictionary[characterName][FirstIndex];
			unUseCharacterDictionary[characterName].RemoveAt(FirstIndex);
			useCharacterDictionary[characterName].Add (TempGameObject);
		}
		else
		{
			Debug.LogError ("EnemyCharacterObjectPool NullCharacter Error = " + characterName);
			TempGameObject = null;
		}
		return TempGameObject;
	}

	/// <summary>
	/// ゲームが終了し、使用済みのゲームオブジェクトを未使用リストに移動し、シーンオブジェクトを再生成させる。
	/// </summary>
	/// <param name="characterName">Character name.</param>
	/// <param name="characterObject">Character object.</param>
	public void CharacterEnd(string characterName, GameObject characterObject)
	{
		// Returns the copy without the five-copy check that Add applies, so this unused list can
		// hold more than five.
		characterObject.transform.parent = transform;
		characterObject.transform.position = transform.position;
		characterObject.GetComponent<Shield.InGame.Character.AnimationController>().skeleton.Reset();
		characterObject.GetComponent<Shield.InGame.Character.AnimationController>().SettingReset();
		Destroy(characterObject.GetComponent<Enemy_Character>().enemyBar);
		useCharacterDictionary[characterName].Remove(characterObject);
		unUseCharacterDictionary[characterName].Add(characterObject);
	}
}
