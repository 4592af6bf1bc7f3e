using Shield.Story;
using UnityEngine;


/// <summary>
/// Window start scene.
/// </summary>
public class WindowStartScene : MonoBehaviour
{
    /// <summary>
    /// The mission id.
    /// </summary>
    public UILabel missionId;

    /// <summary>
    /// The mission I.
    /// </summary>
    public static string MissionID;

    /// <summary>
    /// The storymode.
    /// </summary>
    public static StoryModeState storymode;



    /// <summary>
    /// Os the story play.
    /// </summary>
    public void OPStoryPlay()
    {
        Debug.Log(missionId.text);
        // Static fields outlive the LoadLevel call below, which destroys this component along with
        // the scene.
        MissionID = missionId.text;
        // OPStoryPlay and EDStoryPlay differ only in this state value.
        storymode = StoryModeState.OP;
        UnityEngine.Application.LoadLevel("TestStoryMode");
    }

    /// <summary>
    /// Es the story play.
    /// </summary>
    public void EDStoryPlay()
    {
        Debug.Log(missionId.text);
        MissionID = missionId.text;
        storymode = StoryModeState.ED;
        UnityEngine.Application.LoadLevel("TestStoryMode");
    }
}
