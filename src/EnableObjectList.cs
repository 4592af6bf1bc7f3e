/*
 * Each time this object is enabled, it switches on every component in objectList's GameObjects
 * whose type equals that of selectScript.
 */
using UnityEngine;
using Shield.Story;

public class EnableObjectList : MonoBehaviour 
{
    public GameObject[] objectList;
    public MonoBehaviour selectScript;
    MonoBehaviour[] monobehaviour;

    void OnEnable()
    {
        if (objectList != null)
        {
            foreach (GameObject c in objectList)
            {
                monobehaviour = c.GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour m in monobehaviour)
                {
                    // The types must match exactly, so subclasses of selectScript's type stay
                    // disabled.
                    if (m.GetType() == selectScript.GetType())
                    {
                        m.enabled = true;
                    }
                }
            }
        }
    }
}
