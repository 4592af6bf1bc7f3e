/*
 * Spawns a copy of the Victory prefab when Space is pressed, destroying the previous copy first so
 * only one copy made here exists at a time.
 */
using UnityEngine;

public class VictoryTest : MonoBehaviour {

    public GameObject Victory;
    GameObject temp;

	void Update () {
               
        if(Input.GetKeyDown(KeyCode.Space))
        {
            if (temp != null)
            {
                Destroy(temp);
            }
            temp = Instantiate(Victory) as GameObject;
          
            
        }
            
        
	}
}
