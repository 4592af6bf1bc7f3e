/*
 * Serves canned responses from bundled text assets in place of a network server. GetResponse
 * resets the response, gets the text for the URL from getData, parses it as JSON, then waits for
 * the end of the frame before passing the response to the callback.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class CFakeServer : MonoBehaviour {
	
	static CFakeServer instance;
	/// <summary>
	/// Builds a persistent GameObject on first use, so one instance lasts across scene loads.
	/// </summary>
	public static CFakeServer Instance{
		get {
			if(instance == null){
				GameObject obj = new GameObject ("Fake Server");
				DontDestroyOnLoad (obj);
				instance = obj.AddComponent<CFakeServer> ();
			}
			return instance;
		}
	}

	// Use this for initialization
	void Start () {
		Debug.Log ("FakeServer Start!!");
	}

	void OnApplicationQuit(){
		Debug.Log ("FakeServer ApplicationQuit()");

		Destroy (this);
	}

	public IEnumerator GetResponse(string url, Dictionary<string, string> postHeader, WWWForm postData, CResponse res, Action <CResponse> callback){
		res.id = Guid.Empty;
		res.isError = false;
		res.errors = new List<CError> ();
		res.disconnected = false;

		string data = getData(@url);

		Debug.Log (url + "\n" + data);

		res.json = JsonMapper.ToObject <JsonData> (data);

		// The callback runs only after this yield, never within the caller's own call.
		yield return new WaitForEndOfFrame();

		callback ((CResponse)res);
	}

    public string getData(string url)
    {
        // The URL is appended to the path as it stands, so "/login" maps to
        // "data/FakeServer/login". An unknown URL falls back to the NotProtocol asset.
        TextAsset packageAsset = ObjectLoader.Load("data/FakeServer" + url, false) as TextAsset;
		if (packageAsset == null) {
			packageAsset = ObjectLoader.Load("data/FakeServer/NotProtocol", false) as TextAsset;
		}

        string data = @packageAsset.text;

        return data;
    }
}
