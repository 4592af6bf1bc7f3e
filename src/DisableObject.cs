/*
 * Deactivates the selectObject GameObject whenever Excute is called.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour
{        
    public GameObject selectObject;

    public void Excute()
    {
        selectObject.SetActive(false);
    }
}
