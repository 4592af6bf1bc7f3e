/*
 * Waits until splashImage is assigned, then fades it in, holds it for half a second and loads the
 * Title scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SplashScene : MonoBehaviour
{
    public Image splashImage;

    private void Start()
    {
        base.StartCoroutine("FadeInImage");
    }

    private IEnumerator FadeInImage()
    {
        while (this.splashImage == null)
        {
            yield return new WaitForFixedUpdate();
        }
        // Alpha rises by 0.02 per fixed step, so starting from 0 it takes 50 steps to become
        // opaque.
        Color sumValue = new Color(0f, 0f, 0f, 0.02f);
        while (this.splashImage.color.a < 1f)
        {
            Image image = this.splashImage;
            image.color += sumValue;
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("Title");
        yield break;
    }
}
