using UnityEngine;

/// <summary>
/// A damage number popping up over a hit character; DamageViewer sets it before spawning a copy.
/// </summary>
public class Damage : MonoBehaviour
{
    public int number;
    public Color stringColor = Color.white;
    public float scaleFactor = 1f;
    public bool isWeakPoint;
    public bool isCritical;
    public UILabel label;
    public float lifeTime = 1f;

    void Start()
    {
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
        if (label != null)
        {
            // Heals come in negative and show without a sign.
            label.text = Mathf.Abs(number) + (isCritical ? "!" : string.Empty);
            label.color = stringColor;
        }
        Destroy(gameObject, lifeTime);
    }
}
