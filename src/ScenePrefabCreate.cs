/*
 * Spawns the prefab at Prefabs/SceneObject/ plus path, then removes its own GameObject.
 */
using UnityEngine;

public class ScenePrefabCreate : MonoBehaviour {
	public string path;
	void Awake()
	{
		Debug.Log(path);
		Instantiate(ObjectLoader.Load("Prefabs/SceneObject/"+path, false) as GameObject);
	}
	void Start()
	{
		Destroy(gameObject);
	}
}
