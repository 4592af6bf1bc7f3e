using UnityEngine;

/// <summary>
/// Scrolls the texture of this object's material along x while enabled.
/// </summary>
public class uvanimation : MonoBehaviour
{
    public float speed = 1f;

    void Update()
    {
        Material material = gameObject.renderer != null ? gameObject.renderer.material : null;
        if (material != null)
        {
            material.SetTextureOffset("_MainTex", material.GetTextureOffset("_MainTex") + new Vector2(speed * Time.deltaTime, 0f));
        }
    }
}
