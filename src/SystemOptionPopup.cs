/*
 * Options popup that registers Close with the back-button stack in Awake; Close pops that entry
 * and destroys the object.
 */
using Shield;
using UnityEngine;

public class SystemOptionPopup : MonoBehaviour
{
    void Awake()
    {
        BackButtonManager.Instance.PushPopup(this.gameObject, this.Close);
    }
    #region Public Method
    public void Close()
    {
        BackButtonManager.Instance.PopPopup();
        Destroy(gameObject);
    }
    #endregion
}
