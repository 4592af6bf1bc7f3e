// Stand-in for spine-unity's SkeletonAnimation (global namespace, as old spine-unity had it): runs a Spine.AnimationState on game frames; nothing is drawn.
using System;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public delegate void UpdateBonesDelegate(SkeletonAnimation skeleton);

    public float timeScale = 1;
    [NonSerialized] Spine.Skeleton _skeleton;
    [NonSerialized] Spine.AnimationState _state;
    [field: NonSerialized] public event UpdateBonesDelegate UpdateLocal;

    public Spine.Skeleton skeleton { get { if (_skeleton == null) Reset(); return _skeleton; } }
    public Spine.AnimationState state { get { if (_state == null) Reset(); return _state; } }

    /// <summary>Fresh skeleton and state (handlers on the old state are dropped, as in spine-unity).</summary>
    public virtual void Reset()
    {
        var data = Spine.SkeletonData.Default;
        _skeleton = new Spine.Skeleton(data);
        _state = new Spine.AnimationState(new Spine.AnimationStateData(data));
    }

    public virtual void Awake() { Reset(); }

    public virtual void Update()
    {
        state.Update(Time.deltaTime * timeScale);
        state.Apply(skeleton);
        UpdateLocal?.Invoke(this);
    }
}
