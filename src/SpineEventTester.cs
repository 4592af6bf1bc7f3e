using UnityEngine;
using Shield.InGame.Character;

/// <summary>
/// Test stand-in of AnimationController: plays the skeleton animation for each state and logs the
/// skeleton's events.
/// </summary>
public class SpineEventTester : MonoBehaviour
{
    public SkeletonAnimation skeleton;
    public AnimationController.AnimationState currentState { get; private set; }

    void Awake()
    {
        if (skeleton == null)
        {
            skeleton = GetComponentInChildren<SkeletonAnimation>();
        }
    }

    void Start()
    {
        skeleton.state.Event += (state, trackIndex, e) => Debug.Log(name + " event: " + e.Data.Name + " " + e.Int);
        ChangeState(AnimationController.AnimationState.Idle);
    }

    public void ChangeState(AnimationController.AnimationState state)
    {
        currentState = state;
        bool loop = state == AnimationController.AnimationState.Idle || state == AnimationController.AnimationState.Move || state == AnimationController.AnimationState.Stun;
        skeleton.state.SetAnimation(0, state.ToString().ToLower(), loop);
    }

    public bool isPlaying()
    {
        return skeleton.state.GetCurrent(0) != null;
    }

    /// <summary>
    /// When the animation has ended, moves the test controller to nextState and returns false.
    /// </summary>
    public bool isPlaying(Character_Controller.Character_state nextState)
    {
        if (isPlaying())
        {
            return true;
        }
        Character_Controller controller = GetComponent<Character_Controller>();
        if (controller != null)
        {
            controller.characterState = nextState;
        }
        return false;
    }
}
