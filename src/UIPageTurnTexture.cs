using UnityEngine;

/// <summary>
/// A texture turned like a page: UV_x is how far the turn has gone, from 0 to the texture width.
/// </summary>
public class UIPageTurnTexture : UITexture
{
    public float maxUV_x = 1024f;

    [SerializeField] private float uvX;

    public float UV_x
    {
        get { return uvX; }
        set
        {
            uvX = System.Math.Clamp(value, 0f, maxUV_x);
            uvRect = new Rect(uvX / maxUV_x, 0f, 1f, 1f);
        }
    }
}
