using UnityEngine;

/// <summary>
/// Slides an object out of view (isView false) or back to where it started (isView true);
/// isMoving holds while it slides.
/// </summary>
public class HideandSeek : MonoBehaviour
{
    public bool isView = true;
    public Vector3 hideOffset = new Vector3(0f, -400f, 0f);
    public float speed = 8f;
    public bool isMoving { get; private set; }

    private Vector3 viewPosition;

    void Awake()
    {
        viewPosition = transform.localPosition;
    }

    void Update()
    {
        Vector3 goal = isView ? viewPosition : viewPosition + hideOffset;
        Vector3 rest = goal - transform.localPosition;
        isMoving = System.Math.Abs(rest.x) + System.Math.Abs(rest.y) + System.Math.Abs(rest.z) > 0.1f;
        transform.localPosition = isMoving ? transform.localPosition + rest * System.Math.Min(1f, Time.deltaTime * speed) : goal;
    }
}
