/*
 * On Start, toggles the MeshRenderer on parentObject, hiding it if shown and showing it if hidden;
 * when parentObject is unassigned, this transform's parent is used.
 */
using UnityEngine;

public class SkeletonMaterialControl : MonoBehaviour{

	public GameObject parentObject;
	public Color32 setColor;
    public Shader shader;
	void Start () {
		if(parentObject == null)
		{	
			parentObject = this.transform.parent.gameObject;
		}

		if(parentObject.GetComponent<MeshRenderer>().enabled)
		{
			parentObject.GetComponent<MeshRenderer>().enabled = false;
		}
		else
		{
			parentObject.GetComponent<MeshRenderer>().enabled = true;
		}
	}
}
