/*
 * Builds the lobby banner strip and holds the scene's loading state until the strip is built.
 * Awake registers a loading object and turns the configured banner paths into BannerUrl entries.
 * It then starts a coroutine that downloads each banner image in turn, or reuses the static
 * texture cache on non-tablet devices. ShowBannerItemSetting then creates one fixed panel item and
 * one clickable item per texture under the grid, lays them out and ends the loading object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Banner : MonoBehaviour
{
	// Right = 1, Left = -1;
	private enum NEXTDIR
	{
		LEFT = -1,
		RIGHT = 1
	}

	private enum CURRENTPOS
	{
		MIDDLE = 0,
		RIGHT, // 1
		LEFT
	}

	private class BannerShowItem
	{
		public GameObject itemObject;
		public UITexture uiTexture;
		public int currentIdx = -1;
	}

	[SerializeField]
	private UIPanel mainBanner;

	[SerializeField]
	private GameObject bannerImageGridObject = null;

	private List<BannerUrl> bannerUrlList = new List<BannerUrl>();

	private List<BannerShowItem> showItemList = new List<BannerShowItem>();

	private bool isMoving = false;

	private float nextTime;

	delegate void callBack();

	private float bannerWidthSize = 490f;
	private float moveSpeed = 2.4f;
	private float gapTime = 3f;

	static private List<Texture> bannerTextureList = new List<Texture>();

	void Awake()
	{
		// The matching EndLoadingObject call is at the end of ShowBannerItemSetting, so loading
		// lasts until every banner item has been created.
		SceneManager.Instance.AddLoadingObject ();
		UrlSetting ();

		InitTexture ();
	}

	/// <summary>
	/// Waits on RealTime.time, not scaled game time, until gapTime (3 seconds) has passed, and
	/// stores the deadline in nextTime.
	/// </summary>
	IEnumerator TimeCheck()
	{
		nextTime = RealTime.time + gapTime;
		while (nextTime > RealTime.time)
		{
			yield return null;
		}
	}

	void UrlSetting()
	{
		// If the list already has one entry per configured path it is not rebuilt. A new component
		// starts with an empty list, so it fills unless no paths are configured.
		if (Configuration.Instance.CommonConfig.mainLobbyBannerPaths.Length == bannerUrlList.Count)
			return;

		foreach (var d in Configuration.Instance.CommonConfig.mainLobbyBannerPaths)
		{
			BannerUrl bannerUrl = new BannerUrl();
			bannerUrl.SetBannerUrl(Configuration.Instance.GetUrl(d.imagePath), d.bulletinId);
			bannerUrlList.Add(bannerUrl);
		}
	}

	void InitTexture()
	{
		StartCoroutine("InitTextureCoroutine");
	}

	IEnumerator InitTextureCoroutine()
	{
		// 이미 불러온 배너에 대해서는 다시 불러오지 않는다
		if(!DeviceSettings.IsTablet)
		{
			if(bannerTextureList.Count ==  Configuration.Instance.CommonConfig.mainLobbyBannerPaths.Length)
			{
				ShowBannerItemSetting();
				yield break;
			}
		}

		bannerTextureList.Clear();

		// The list was just cleared, so i starts at 0. Each yield waits for one request, so
		// downloads run one after another.
		int i = bannerTextureList.Count;
		while (i < bannerUrlList.Count)
		{
			string url = bannerUrlList[i].textureUrl;
			WWW www = new WWW(url);
			yield return www;
			// A failed download is skipped without a retry, and the texture list then holds fewer
			// entries than bannerUrlList.
			if (www.error == null)
			{
				bannerTextureList.Add(www.texture);
			}
			i++;
		}
		ShowBannerItemSetting();
	}

	void ShowBannerItemSetting()
	{
		// The fixed panel item is created before the downloaded banners. Its bulletinId is
		// "Panel", plus "_" and the version when asset bundles are enabled, and its click handler
		// passes that id to SceneManager.GoTo as the scene to open.
		GameObject prefab = ObjectLoader.Load("Prefabs/UI/BannerItem") as GameObject;
		prefab.GetComponent<UITexture>().mainTexture = (ObjectLoader.Load("Image/Banner/banner_pannel") as Sprite).texture;
		GameObject bannerPannelPrefab = NGUITools.AddChild(bannerImageGridObject, prefab);
		bannerPannelPrefab.AddComponent<BannerUrl>().SetBannerUrl(string.Empty, "Panel" + (Configuration.Instance.EnableAssetBundle ?"_" + Configuration.Instance.version:string.Empty));
		bannerPannelPrefab.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() =>
		                                                                           {
			SceneManager.Instance.GoTo(bannerPannelPrefab.GetComponent<BannerUrl>().bulletinId);
		}));

		int i = 0;
		foreach (var texture in bannerTextureList)
		{
			prefab = ObjectLoader.Load("Prefabs/UI/BannerItem") as GameObject;
			// The shared prefab's mainTexture is set before AddChild, so each copy keeps the
			// texture that was current when it was made.
			prefab.GetComponent<UITexture>().mainTexture = texture;
			GameObject bannerPrefab = NGUITools.AddChild(bannerImageGridObject, prefab);
			// The i-th texture is paired with the i-th URL entry, and its bulletinId later becomes
			// the "bulletinId" query parameter of the web view.
			bannerPrefab.AddComponent<BannerUrl>().SetBannerUrl(bannerUrlList[i]);
			bannerPrefab.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() =>
			                                                                     {
				var param = new KeyValuePair<string, string>("bulletinId", bannerPrefab.GetComponent<BannerUrl>().bulletinId);
				WebViewManager.instance.StartWebView(Configuration.Instance.GetBulletinUrl(), null, new KeyValuePair<string, string>[]{ param }, true);
			}));
			i++;
		}
		// Runs after all children are added, so the scroll position and the grid layout include
		// the new items.
		GetComponent<UIScrollView>().ResetPosition();
		bannerImageGridObject.GetComponent<UIGrid>().Reposition();
		SceneManager.Instance.EndLoadingObject ();
	}

	/// <summary>
	/// Holds a texture URL and a bulletin id; it is used both as a plain list entry and as a
	/// component on each item, which the click handlers read back.
	/// </summary>
	class BannerUrl : MonoBehaviour
	{
		public string textureUrl;

		public string bulletinId;

		public void SetBannerUrl(string textureurl, string bulletinId)
		{
			this.textureUrl = textureurl;
			this.bulletinId = bulletinId;
		}

		public void SetBannerUrl(BannerUrl bannerUrl)
		{
			textureUrl = bannerUrl.textureUrl;
			bulletinId = bannerUrl.bulletinId;
		}
	};
}
