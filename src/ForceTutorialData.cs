using UnityEngine;

/// <summary>
/// Scene references the forced battle tutorial works on: the character buttons, each under its
/// own UIPanel so ForceTutorialFSM can lift them above the tutorial's back board.
/// </summary>
public class ForceTutorialData : MonoBehaviour
{
    public GameObject[] buttonObject = new GameObject[0];
}
