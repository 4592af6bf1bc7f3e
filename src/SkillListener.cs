/*
 * Logs a test message every time the component is enabled.
 */
using UnityEngine;

public class SkillListener : MonoBehaviour {

    void OnEnable()
    {
        Debug.Log("test");
    }
}
