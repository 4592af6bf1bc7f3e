using UnityEngine;

/// <summary>
/// Slides the result frame in with Start_Ani, then starts the result screen's own animations.
/// </summary>
public class Result_Frame_Animation : MonoBehaviour
{
    public delegate void StartAnimationDelegate();

    public TweenPosition Start_Ani;
    public StartAnimationDelegate startAnimationDelegate;

    void Start()
    {
        if (Start_Ani == null)
        {
            OnStartFinished();
            return;
        }
        EventDelegate.Add(Start_Ani.onFinished, OnStartFinished, true);
        Start_Ani.ResetToBeginning();
        Start_Ani.PlayForward();
    }

    private void OnStartFinished()
    {
        if (startAnimationDelegate != null)
        {
            startAnimationDelegate();
        }
    }
}
