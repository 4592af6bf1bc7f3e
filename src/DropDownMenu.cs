/*
 * Runs a drop-down menu that toggles between open and closed with tweens. Awake stores each
 * child's laid-out local position as its open target, collapses the child onto this object's world
 * position as its closed start, and hides it. OpenPopup opens or closes depending on whether
 * dropMenu is active. Opening tweens the children out with a fade in and hides the viewport.
 * Closing tweens them back with a fade out and, after animateSpead seconds, deactivates the menu
 * and shows the viewport again. Both arrays are indexed by child order, so the children must stay
 * the same as they were at Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class DropDownMenu : MonoBehaviour
{
    /// <summary>Popup Parent</summary>
    public GameObject dropMenu;

    /// <summary>Animation Spead</summary>
    public float animateSpead = 0f;

    /// <summary>Background Set Deactive</summary>
    public GameObject viewport;

    /// <summary>Popup Child Datas</summary>
    private Vector3[] childsPosition;
    private Vector3[] startPosition;

    private void Awake()
    {
        childsPosition = new Vector3[this.dropMenu.transform.childCount];
        startPosition = new Vector3[this.dropMenu.transform.childCount];

        for (int j = 0; j < dropMenu.transform.childCount; j++)
        {
            var trans = dropMenu.transform.GetChild(j);

            childsPosition[j] = trans.localPosition;
            // Moving the child onto this transform's world position before reading localPosition
            // gives its start point in dropMenu's local space.
            trans.position = this.transform.position;
            startPosition[j] = trans.localPosition;
            // Children start fully transparent, so the first open fades them in from zero alpha.
            trans.GetComponent<UIWidget>().alpha = 0;
        }
        this.dropMenu.SetActive(false);
    }

    /// <summary>UI Open</summary>
    public void OpenPopup()
    {
        if (!dropMenu.activeSelf)
        {
            dropMenu.SetActive (true);
        
            for (int i = 0; i < dropMenu.transform.childCount; i++) 
            {
                var trans = dropMenu.transform.GetChild (i);

                TweenPosition.Begin (trans.gameObject, animateSpead, childsPosition[i]);
                TweenAlpha.Begin (trans.gameObject, animateSpead, 1f);	
            }
            if (viewport != null) 
            {
                viewport.SetActive (false);
            }
        }

        else
        {
            for (int i = 0; i < dropMenu.transform.childCount; i++) 
            {
                var trans = dropMenu.transform.GetChild (i);

                TweenPosition.Begin (trans.gameObject, animateSpead, startPosition[i]);
                TweenAlpha.Begin (trans.gameObject, animateSpead, 0f);
            }

			// The wait matches the tween duration, so the menu is deactivated only after the
			// fade-out has finished.
			this.StartCoroutine(this.DelayInvoke(this.animateSpead, () =>
			{
				this.dropMenu.SetActive(false);
				if (null != viewport)
				{
					this.viewport.SetActive(true);
				}
			}));        	
        }
    }

    /// <summary>Time Interval</summary>
    private IEnumerator DelayInvoke(float time, Action callback)
	{
	   yield return new WaitForSeconds(time);
       callback();
	}
}
