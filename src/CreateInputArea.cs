/*
 * Opens the server URL input panel, prefilled with the current CServer URL; later calls do nothing
 * while that panel instance still exists.
 */
using UnityEngine;

public class CreateInputArea : MonoBehaviour {

	GameObject InputArea;
    public void InputAreaCreate()
    {
        if (InputArea == null)
        {
            InputArea = Instantiate(Resources.Load("Prefabs/UI/ServerUrl")) as GameObject;
            InputArea.GetComponent<ServerUrlInput>().ServerUrlInputText.text = CServer.Instance.ServerURL;
        }
    }
}
