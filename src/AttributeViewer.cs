/*
 * Builds a name-to-object lookup from the serialized objects on first access, then hides each
 * object whose name is passed to SetAttributeData.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeViewer : MonoBehaviour {

	[SerializeField] GameObject[] attributeBinder;

	Dictionary<string, GameObject> _attributeData = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> attributeData {
		get{
			if(attributeBinder.Length == 0){
				Debug.LogError("AttributeBinder null");
				return null;
			}

			// The lookup is filled only once, on the first access with a non-empty array; two
			// objects sharing a name make Add throw.
			if(_attributeData.Count == 0){
				foreach(GameObject aTribute in attributeBinder){
					_attributeData.Add(aTribute.name , aTribute);
				}
			}
			
			return _attributeData;
	}}


	public void SetAttributeData(string[] attributeStringData){
		foreach(string attr in attributeStringData){
			attributeData[attr].SetActive(false);
		}
	}
}
