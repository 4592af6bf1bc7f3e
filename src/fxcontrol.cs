/*
 * Nudges an effect by a random offset when the object wakes, then watches a child Animator each
 * frame and destroys this object's parent once its isEnd parameter reads true; isEnd sets that
 * parameter as a trigger.
 */
using UnityEngine;

public class fxcontrol : MonoBehaviour {

	public GameObject effect;	
	public Vector3 createPosition;

	private Animator animator;
	float x,y,z;
	
	// Use this for initialization
	void Awake () 
	{
		// A zero vector skips the offset; otherwise each axis draws from minus to plus its value,
		// so x = 2 gives anywhere from -2 to 2.
		if(createPosition != Vector3.zero)
		{
			x = Random.Range(-createPosition.x, createPosition.x);
			y = Random.Range(-createPosition.y, createPosition.y); 
			z = Random.Range(-createPosition.z, createPosition.z); 

			effect.transform.localPosition += new Vector3(x,y,z);
		}

		animator = GetComponentInChildren<Animator>();

	}

	public void isEnd()
	{
		animator.SetTrigger("isEnd");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Destroying the parent removes this object along with the parent.
		if (animator.GetBool("isEnd"))
			Destroy(transform.parent.gameObject);

	}
}
