using UnityEngine;

public class te : MonoBehaviour {

	public Animator animator;
	// Use this for initialization
	void Awake () {
	
	}

	public void setEndAniTrigger(){
		// Sets the isEnd bool that fxcontrol.Update polls before destroying its parent.
		animator.SetBool("isEnd", true);
	}
}
