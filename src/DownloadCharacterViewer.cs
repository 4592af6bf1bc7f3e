/*
 * Runs a looping carousel of intro pages. Awake gathers every BoxCollider in the hierarchy and
 * routes each page's SlingGachaPanel left and right events to GoLeft and GoRight. Each move turns
 * all those colliders off, wraps the page index, slides the new page in from 1920 units to one
 * side, and fades the old page out while the new one fades in. TurnOnBoxCollider, called from
 * outside, turns input back on but leaves the page just left without a working collider.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class DownloadCharacterViewer : MonoBehaviour
{
    /// <summary>
    /// Holds the same 1920-unit distance that GoLeft and GoRight write as literals.
    /// </summary>
    public const int OUT_POSITION = 1920;

    [SerializeField]
    private List<GameObject> introPageList;

    private List<BoxCollider> boxColliderList;

    private int currentIndex;

    private int previousIndex;

    private void Awake()
    {
        // The list is taken once, from the root down; Unity's default call skips inactive objects,
        // so colliders that are inactive now or added later are never toggled.
        this.boxColliderList = Enumerable.ToList<BoxCollider>(base.transform.root.GetComponentsInChildren<BoxCollider>());
        this.SetDelegatesToSling();
    }

    private void SetDelegatesToSling()
    {
        foreach (GameObject current in this.introPageList)
        {
            current.GetComponent<SlingGachaPanel>().goLeft = new SlingGachaPanel.EventDelegate(this.GoLeft);
            current.GetComponent<SlingGachaPanel>().goRight = new SlingGachaPanel.EventDelegate(this.GoRight);
        }
    }

    public void GoLeft()
    {
        // Every collider stays off until TurnOnBoxCollider runs, so no page takes input while the
        // tweens play.
        this.TurnOffBoxCollider();
        // The old index is kept so the fade-out hits the page being left and TurnOnBoxCollider can
        // keep that page's collider off.
        this.previousIndex = this.currentIndex;
        this.currentIndex = DownloadCharacterViewer.GetLeftIndex(this.currentIndex, this.introPageList.Count);
        // Moving left brings the new page in from the right (+1920 to 0); GoRight mirrors this
        // from the left.
        this.SlideInPage(this.introPageList[this.currentIndex], Vector3.right * 1920f);
        this.FadeOutPage(this.introPageList[this.previousIndex]);
        this.FadeInPage(this.introPageList[this.currentIndex]);
    }

    public void GoRight()
    {
        this.TurnOffBoxCollider();
        this.previousIndex = this.currentIndex;
        this.currentIndex = DownloadCharacterViewer.GetRightIndex(this.currentIndex, this.introPageList.Count);
        this.SlideInPage(this.introPageList[this.currentIndex], Vector3.left * 1920f);
        this.FadeOutPage(this.introPageList[this.previousIndex]);
        this.FadeInPage(this.introPageList[this.currentIndex]);
    }

    private void FadeOutPage(GameObject obj)
    {
        TweenAlpha component = obj.GetComponent<TweenAlpha>();
        component.ResetToBeginning();
        component.from = 1f;
        component.to = 0f;
        component.PlayForward();
    }

    private void FadeInPage(GameObject obj)
    {
        TweenAlpha component = obj.GetComponent<TweenAlpha>();
        component.ResetToBeginning();
        component.from = 0f;
        component.to = 1f;
        component.PlayForward();
    }

    private void SlideInPage(GameObject obj, Vector3 startPosition)
    {
        TweenPosition component = obj.GetComponent<TweenPosition>();
        component.ResetToBeginning();
        component.from = startPosition;
        component.to = Vector3.zero;
        component.PlayForward();
    }

    public void TurnOffBoxCollider()
    {
        foreach (BoxCollider current in this.boxColliderList)
        {
            current.enabled = false;
        }
    }

    public void TurnOnBoxCollider()
    {
        // While initCheck is true, the request is turned round and every collider is switched off
        // instead.
        if (ObjectLoader.instance.initCheck.Value)
        {
            this.TurnOffBoxCollider();
            return;
        }
        foreach (BoxCollider current in this.boxColliderList)
        {
            current.enabled = true;
        }
        this.introPageList[this.previousIndex].GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Wraps below zero; with 5 pages, index 0 goes to 4 and index 3 goes to 2.
    /// </summary>
    private static int GetLeftIndex(int currentIndex, int pageCount)
    {
        if (currentIndex - 1 < 0)
        {
            return pageCount - 1;
        }
        return currentIndex - 1;
    }

    /// <summary>
    /// Wraps past the end; with 5 pages, index 4 goes to 0.
    /// </summary>
    private static int GetRightIndex(int currentIndex, int pageCount)
    {
        if (currentIndex + 1 >= pageCount)
        {
            return 0;
        }
        return currentIndex + 1;
    }
}
