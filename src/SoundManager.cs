/*
 * Plays background music, sound effects and voice through one shared manager. Instance returns the
 * existing manager or builds one on a new GameObject with an AudioListener. Awake gives it child
 * sources, one for BGM, three pooled SE sources in SESourceList and one for voice, and loads
 * default clips from Resources; OnEnable then applies volumes saved in PlayerPrefs. BGM goes
 * through Init, Change, Play and FadeoutStop, effects through SoundEffectPlay, which takes the
 * first idle SE source, and voice through VoiceSoundEffectPlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shield.EnumSet;
/// <summary>
/// サウンドのリストや使い方はExcelファイルを参考にしてくだせぇ！
/// </summary>
public class SoundManager : MonoBehaviour {
	#region Singleton "property"
	private static SoundManager instance;
	public static SoundManager Instance {
		get {
			// AddComponent runs Awake at once, and Awake sets instance first, so the getter's
			// assignment stores the same object.
			if (instance == null) {
				// Unityのシーン中にSoundManagerが見つからなかったら新規に作成する
				var go = new GameObject ("Sound Manager");
				// Only a manager created here survives scene loads; one placed in a scene is not
				// marked.
				DontDestroyOnLoad (go);
				go.AddComponent<AudioListener>();
				instance = go.AddComponent<SoundManager>();
			}
			
			return instance;
		}
	}
	#endregion
	public AudioClip normal,	//ノーマルのBGM
	title,						//タイトルのBGM
	result,						//結果画面のBGM
	ok,							//オーケー音
	cancle;						//キャンセル音

	AudioSource BGMsource,				//BGM再生用
	SESource1,							//SE再生用ソース1
	SESource2,							//SE再生用ソース2
	SESource3,							//SE再生用ソース3
	VoiceSESource;						//Voice再生用ソース

	List<AudioSource> SESourceList;		//SEのソースリスト

	void Awake()
	{
		// A second manager leaves the first as Instance but still builds its own sources.
		if (instance == null) {
			instance = this;
		}
		//色々作る
		var go = new GameObject ("BGM Source");
		go.transform.parent = this.gameObject.transform;
		BGMsource = go.AddComponent<AudioSource>();

		var go1 = new GameObject ("SE Source 1");
		go1.transform.parent = this.gameObject.transform;
		SESource1 = go1.AddComponent<AudioSource>();

		var go2 = new GameObject ("SE Source 2");
		go2.transform.parent = this.gameObject.transform;
		SESource2 = go2.AddComponent<AudioSource>();

		var go3 = new GameObject ("SE Source 3");
		go3.transform.parent = this.gameObject.transform;
		SESource3 = go3.AddComponent<AudioSource>();

		// List order sets channel numbers 0 to 2 for Play and Change and makes index 0 the
		// fallback when all are busy.
		SESourceList = new List<AudioSource> ();
		SESourceList.Add (SESource1);
		SESourceList.Add (SESource2);
		SESourceList.Add (SESource3);

		var go4 = new GameObject ("voiceSound Source");
		go4.transform.parent = this.gameObject.transform;
		VoiceSESource = go4.AddComponent<AudioSource>();

		//音読み込む
		normal = Resources.Load<AudioClip>("sound/BGM_2001");
		title = Resources.Load<AudioClip>("sound/BGM_0001");

		ok = Resources.Load<AudioClip>("sound/SE_0001");
		cancle = Resources.Load<AudioClip>("sound/SE_0003");
	}

	void OnEnable()
	{
		//ユーザデータから音量を取る
		SetVolume(SoundType.BGM,PlayerPrefs.GetFloat("BGMSoundVolume", 0.3f));
		// Runs after Awake, so the sources exist; with nothing saved the volumes are 0.3 and 0.5.
		SetVolume(SoundType.SE,PlayerPrefs.GetFloat("EffectSoundVolume", 0.5f));
	}
	/// <summary>
	/// 音量を変更する引数にサウンドタイプと音量
	/// </summary>
	/// <param name="soundType">Sound type.</param>
	/// <param name="volume">Volume.</param>
	public void SetVolume(SoundType soundType,float volume)
	{
		// Any non-BGM type, SE or VoiceSE, sets all three SE sources and the voice source
		// together; nothing is saved to PlayerPrefs.
		if(soundType == SoundType.BGM)
		{
			BGMsource.volume = volume;
		}
		else
		{
			foreach(AudioSource source in SESourceList)
			{
				source.volume = volume;
			}
			VoiceSESource.volume = volume;
		}
	}

	public float GetVoluem(SoundType soundType)
	{
		// Reads saved values, not the sources, so it can differ from volume set by SetVolume or
		// FadeOut.
		if(soundType == SoundType.BGM)
		{
			return PlayerPrefs.GetFloat("BGMSoundVolume", 0.3f);
		}

		return PlayerPrefs.GetFloat("EffectSoundVolume", 0.5f);
	}

	public void Init()
	{
		BGMsource.clip = normal;//ノーマルの音鳴らす
		BGMsource.loop = true;		

		foreach(AudioSource source in SESourceList)
		{
			source.clip = null;
			source.loop = false;
		}

		VoiceSESource.clip = null;
		VoiceSESource.loop = false;

		//BGM再生時始まる
		Play(SoundType.BGM);
	}

	public bool SoundPlayCheck(SoundType soundType)
	{
		if(soundType == SoundType.BGM)
		{
			if(BGMsource.isPlaying)
			{
				return true;
			}
		}
		else if(soundType == SoundType.VoiceSE)
		{
			if(VoiceSESource.isPlaying == true)
			{
				return true;
			}
		}
		else
		{
			// Every type other than BGM and VoiceSE reports true if any of the three SE sources is
			// playing.
			foreach(AudioSource source in SESourceList)
			{
				if(source.isPlaying)
				{
					return true;
				}
			}
		}

		return false;
	}

	public void Change(AudioClip clip, SoundType soundType = SoundType.BGM,int Channel = 0)
	{
		if(soundType == SoundType.BGM)
		{
			if(BGMsource.clip != clip)
			{
				Stop(SoundType.BGM);

				BGMsource.clip = clip;
				BGMsource.loop = true;
			}
		}
		else if(soundType == SoundType.VoiceSE)
		{
			if(VoiceSESource.clip != clip)
			{
				Stop(SoundType.VoiceSE);
				VoiceSESource.clip = clip;
			}
		}
		else
		{
			int countChannel = 0;
			foreach(AudioSource source in SESourceList)
			{
				// Only the source at index Channel is touched, and only while it plays a different
				// clip; an idle source there is left as it is.
				if(Channel == countChannel && source.isPlaying == true)
				{
				   if(source.clip != clip)
					{
						Stop(SoundType.SE);
						source.clip = clip;
						return;
					}
				}
				countChannel++;
			}
		}
	}

	public void Stop(SoundType soundType = SoundType.BGM,string clipName = null)
	{
		if(soundType == SoundType.BGM)
		{
			if(BGMsource.isPlaying == true)
			{
				BGMsource.Stop();
			}
		}
		else if(soundType == SoundType.VoiceSE)
		{
			if(VoiceSESource.isPlaying == true)
			{
				VoiceSESource.Stop();
				VoiceSESource.loop = false;
			}
		}
		else
		{
			foreach(AudioSource source in SESourceList)
			{
				// Matches by clip name, so every SE source playing a clip with that name stops.
				if(source.clip != null && clipName==source.clip.name && source.isPlaying == true)
				{
					source.Stop();
					source.loop = false; 
				}
			}
		}
	}
	
	public void Play(SoundType soundType = SoundType.BGM, int Channel = 0)
	{
		if(soundType == SoundType.BGM)
		{
			// Play never restarts a source that is already playing.
			if(BGMsource.isPlaying == false)
			{
				BGMsource.Play();
			}
		}
		else if(soundType == SoundType.VoiceSE)
		{
			if(VoiceSESource.isPlaying == false)
			{
				VoiceSESource.Play();
			}
		}
		else
		{
			int ChannelCount = 0;
			foreach(AudioSource source in SESourceList)
			{
				// Only the source at index Channel plays, and only if idle; a Channel outside 0 to
				// 2 plays nothing.
				if(Channel == ChannelCount && source.isPlaying == false)
				{
					source.Play();
				}
				ChannelCount++;
			}
		}
	}

	public void SoundEffectPlay(string soundPath, bool loop = false, bool resounceUse = false,ulong delay = 0)
	{
		AudioClip clip = null;

		// resounceUse picks Resources.Load over ObjectLoader.Load; the AudioClip overload ignores
		// it.
		if(resounceUse == true)
		{
			clip = Resources.Load<AudioClip> (soundPath);
		}
		else
		{
			clip = ObjectLoader.Load<AudioClip>(soundPath);
		}
		SoundEffectPlayer(clip,loop,delay);
	}
	/// <summary>
	/// 引数にAudioClip(再生する音楽)
	/// ループさせるかどうかをオプションに指定
	/// </summary>
	/// <param name="audioClip">Audio clip.</param>
	public void SoundEffectPlay(AudioClip audioClip, bool loop = false, bool resounceUse = false,ulong delay = 0)
	{
		SoundEffectPlayer(audioClip,loop,delay);
	}
	private void SoundEffectPlayer(AudioClip audioClip, bool loop = false,ulong delay = 0,int  channel = 0)
	{
		// Takes the first idle source in list order; when all three are busy the clip replaces
		// whatever source 0 plays.
		foreach(AudioSource source in SESourceList)
		{
			if(source.isPlaying == false)
			{
				source.clip = audioClip;
				source.loop = loop;
				// Ends with the source enabled, since a disabled AudioSource does not play.
				source.enabled = false;
				source.enabled = true;

				if(delay != 0)
				{
					// This Play overload takes its delay in samples at 44100 Hz, so 44100 is about
					// one second.
					source.Play(delay);
				}
				else
				{
					source.Play();
				}
				return;
			}
		}

		SESourceList[0].clip = audioClip;
		SESourceList[0].loop = loop;
		SESourceList[0].enabled = false;
		SESourceList[0].enabled = true;
		
		if(delay != 0)
		{
			SESourceList[0].Play(delay);
		}
		else
		{
			SESourceList[0].Play();
		}
	}

	/// <summary>
	/// ボイスSE
	/// </summary>
	/// <param name="voiceSoundPath">Voice sound path.</param>
	/// <param name="loop">loop againg.</param>
	public void VoiceSoundEffectPlay(string voiceSoundPath, bool loop = false)
	{
		AudioClip clip = ObjectLoader.Load<AudioClip> (voiceSoundPath);
		// If the same clip is already playing, Change keeps it and Play below does nothing, so the
		// voice continues rather than restarting.
		Change(clip, SoundType.VoiceSE, Channel:0);
		// Loop is set after Change, because Stop inside Change resets it if the voice was playing.
		VoiceSESource.loop = loop;

		VoiceSESource.enabled = false;
		VoiceSESource.enabled = true;
		Play (SoundType.VoiceSE);
	}
	/// <summary>
	/// Voices the sound effect play.
	/// </summary>
	/// <param name="audioClip">Audio clip.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	public void VoiceSoundEffectPlay(AudioClip audioClip, bool loop = false)
	{
		Change(audioClip, SoundType.VoiceSE, Channel:0);
		VoiceSESource.loop = loop;
		VoiceSESource.enabled = false;
		VoiceSESource.enabled = true;
		Play (SoundType.VoiceSE);

	}


	public void OKSoundPlay()
	{
		// Uses the clip loaded in Awake, through the same idle-source pick as other effects.
		SoundEffectPlayer(ok);
	}

	public void CancleSoundPlay()
	{
		SoundEffectPlayer(cancle);
	}

	public void FadeoutStop()
	{
		StartCoroutine (FadeOut ());
	}

	private IEnumerator FadeOut()
	{
		if( BGMsource.isPlaying == true)
		{	
			// Lowers volume by 0.01 every 0.2 seconds; starting at 0.3 that is about 30 steps,
			// roughly 6 seconds, before Stop.
			while(BGMsource.volume >0.0f)
			{
				BGMsource.volume -= 0.01f;
				yield return new WaitForSeconds(0.2f);
			}
			BGMsource.Stop ();
			// Volume returns to a fixed 0.3 rather than the saved BGM value, and the normal clip
			// is set but not played.
			BGMsource.volume = 0.3f;
			Change (normal, SoundType.BGM);
		}
	}

	private void OnApplicationQuit()
	{
		Debug.Log ("SoundManager ApplicationQuit()");
		// Destroys only this component, not its GameObject or child sources.
		Destroy (this);
	}
	
}
