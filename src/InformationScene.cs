/*
 * Builds the notice list. On enable it fetches information from the server, updates the quick bar
 * counts, reads the last check time from PlayerPrefs and starts the Initialize coroutine.
 * Initialize shows fixed rows for the time gacha, friend requests, raid help and achievements,
 * clones the message template for ordinary notices, and marks each entry created after the last
 * check as new. Disabling the screen stores the current time as the next last check time, and the
 * Go methods hand off to other scenes or a bulletin web view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class InformationScene : BaseScene
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject timeGacha;

	[SerializeField]
	private GameObject requestedHelpraidboss;

	[SerializeField]
	private GameObject requestedFriend;

	[SerializeField]
	private GameObject achievement;

	[SerializeField]
	private GameObject messageTemplate;

	private DateTime lastInformationCheckTime;

	private List<GameObject> informationList = new List<GameObject>();

	private void OnEnable()
	{
		CServer.Instance.Common.GetInformation((response) =>
		{
			if (SceneManager.Instance.QuickBar != null)
			{
				SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewInformationCount();
				SceneManager.Instance.QuickBar.GetComponent<Quickbar>().UpdateNewFriendCount();
			}

			// With no stored value this falls back to DateTime.MinValue, so every entry counts as
			// new on the first visit.
			this.lastInformationCheckTime = DateTime.Parse(PlayerPrefs.GetString("lastInformationCheckTime", DateTime.MinValue.ToString()));
			StartCoroutine(Initialize());
		});
		base.OnEnable();
	}

	private void OnDisable()
	{
		PlayerPrefs.SetString("lastInformationCheckTime", DateTime.Now.ToString());
	}

	private void DestroyInformationElements()
	{
		foreach (GameObject go in this.informationList)
		{
			Destroy(go);
		}

		this.informationList.Clear();
	}

	private IEnumerator Initialize()
	{
		bool isNew = false;
		this.timeGacha.SetActive(false);
		this.requestedHelpraidboss.SetActive(false);
		this.requestedFriend.SetActive(false);
		this.achievement.SetActive(false);

		if (AccountManager.Instance.Account.expectedNextTimeGachaDate.Value < DateTime.Now)
		{
			this.timeGacha.SetActive(true);
			isNew = true;
		}

		if (AccountManager.Instance.Account.RequestFriendList.Count > 0)
		{
			this.requestedFriend.SetActive(true);
		}

		// Yields one frame before the old rows are cleared, and again before grid.Reposition.
		yield return null;

		// informationList holds only cloned notice rows; the fixed Raid, Friend and Achievement
		// rows are reused and never destroyed.
		DestroyInformationElements();

		if (CServer.Instance.Common.Information != null)
		{
			// The template is switched on while cloning so the copies start active, and switched
			// off again after the loop.
			messageTemplate.SetActive(true);
			var list = CServer.Instance.Common.Information.OrderByDescending(createdate => createdate.creationDate).ToList();
			foreach (Information information in list)
			{
				GameObject go = null;

				switch (information.Type)
				{
					case Information.InformationType.Raid:
						// Raid, Friend and Achievement share one fixed row per type, and Init runs
						// again for each entry of that type. Because the list is newest first, the
						// row ends up showing the oldest such entry.
						go = this.requestedHelpraidboss;
						go.SetActive(true);
						break;
					case Information.InformationType.Friend:
						go = this.requestedFriend;
						go.SetActive(true);
						break;
					case Information.InformationType.Achievement:
						go = this.achievement;
						go.SetActive(true);
						break;
					default:
						go = NGUITools.AddChild(this.grid.gameObject, this.messageTemplate);
						this.informationList.Add(go);
						break;
				}

				go.GetComponent<InformationElement>().Init(information);

				if (this.lastInformationCheckTime < information.creationDate)
				{
					go.GetComponent<InformationElement>().isNew = true;
					isNew = true;
				}
			}
		}

		messageTemplate.SetActive(false);

		// isNew is also set by an elapsed time gacha, even when there are no new notices.
		if (isNew)
		{
			SoundManager.Instance.VoiceSoundEffectPlay("voicesound/rin_0004", false);
		}

		yield return null;

		grid.Reposition();
	}

	public void GoTimeGacha()
	{
		SceneManager.Instance.GoTo(SceneName.GACHATIME);
	}

	public void GoRaidboss()
	{
		SceneManager.Instance.GoTo(SceneName.RAIDBOSS);
	}

	public void GoFriendList()
	{
		SceneManager.Instance.GoTo(SceneName.FRIENDLISTREQUEST);
	}

	public void GoAchievementScene()
	{
		SceneManager.Instance.GoTo(SceneName.ACHIEVEMENT);
	}

	public void GoNoticeWebview(string bulletinId)
	{
		var query = new KeyValuePair<string, string>("bulletinId", bulletinId);
		WebViewManager.instance.StartWebView(Configuration.Instance.GetBulletinUrl(), null, new KeyValuePair<string, string>[] { query }, true, false);
	}
}
