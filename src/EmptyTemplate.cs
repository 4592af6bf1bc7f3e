/*
 * Shows or hides the empty image; with no argument it hides it.
 */
using UnityEngine;

public class EmptyTemplate : MonoBehaviour
{
    [SerializeField]
    public GameObject emptyImage;

    public void SetData(bool enableEmptyImage = false)
    {
        emptyImage.SetActive(enableEmptyImage);
    }
}
