using UnityEngine;

/// <summary>
/// A skill name built from sprite pieces; sets their depth and faces them to the caster's side.
/// </summary>
public class SpriteAssembler : MonoBehaviour
{
    public int depth;
    public Base_Character.CharacterCategory characterCategory;

    void Start()
    {
        UIWidget[] pieces = GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i].depth = depth + i;
        }
        // Enemy skill names read from the other side of the screen.
        if (characterCategory == Base_Character.CharacterCategory.Enemy)
        {
            transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
