/*
 * Plays sound effects for the scene. The first instance becomes the static self and GameData's
 * sound manager, creates its own AudioSource and loads the fixed effect clips; any later instance
 * destroys itself. Every effect goes through that one AudioSource, so starting a clip replaces
 * whatever is playing. Volume comes from a saved preference each time the component is enabled.
 * Character voices are loaded on request into a dictionary keyed by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class InGameSound : MonoBehaviour
{
	public static InGameSound self;

	public AudioClip manDie;

	public AudioClip[] manHit;

	public AudioClip attackButtonClip;

	public AudioClip breakEffectClip;

	public AudioClip skillReadyClip;

	public AudioClip skillUseClip;

	public AudioClip dropBoxClip;

	public AudioClip enemyDieClip;

	public AudioClip bossEnemyDieClip;

	private AudioSource SoundSource;

	public Dictionary<string, AudioClip> characterVoiceData = new Dictionary<string, AudioClip>();

	private void Awake()
	{
		// A duplicate removes both this component and its object, so self and GameData keep the
		// first instance.
		if (InGameSound.self)
		{
			UnityEngine.Object.Destroy(this);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			InGameSound.self = this;
			GameData.Instance.soundManager = this;
			this.SoundSource = base.gameObject.AddComponent<AudioSource>();
			this.SetSoundClip();
		}
	}

	private void SetSoundClip()
	{
		this.attackButtonClip = ObjectLoader.Load<AudioClip>("sound/SE_9021");
		this.breakEffectClip = ObjectLoader.Load<AudioClip>("sound/SE_9022");
		this.skillReadyClip = ObjectLoader.Load<AudioClip>("sound/SE_9026");
		this.skillUseClip = ObjectLoader.Load<AudioClip>("sound/SE_0006");
		this.dropBoxClip = ObjectLoader.Load<AudioClip>("sound/SE_9034");
		this.enemyDieClip = ObjectLoader.Load<AudioClip>("sound/SE_9032");
		this.bossEnemyDieClip = ObjectLoader.Load<AudioClip>("sound/SE_9033");
	}

	private void OnEnable()
	{
		// Falls back to 0.2 when no volume has been saved.
		this.SetVolume(PlayerPrefs.GetFloat("EffectSoundVolume", 0.2f));
	}

	public void SetVolume(float volume)
	{
		this.SoundSource.volume = volume;
	}

	public void Change(AudioClip clip)
	{
		this.SoundSource.clip = clip;
	}

	public void Stop()
	{
		if (this.SoundSource.isPlaying)
		{
			this.SoundSource.Stop();
		}
	}

	public void Play()
	{
		if (this.SoundSource.audio == null)
		{
			return;
		}
		this.SoundSource.Play();
	}

	public void AddVoiceData(string voiceName)
	{
		// Newlines are stripped so that the dictionary key and the load path agree; a name already
		// present is not loaded again.
		voiceName = voiceName.Replace("\n", string.Empty);
		if (!this.characterVoiceData.ContainsKey(voiceName))
		{
			this.characterVoiceData.Add(voiceName, ObjectLoader.Load<AudioClip>("voicesound/" + voiceName));
		}
	}

	public void EventPlay(AudioClip clip)
	{
		// While the fifth hit clip is playing, new event clips are dropped so they do not cut it
		// off; manHit needs at least five entries for this check.
		if (this.SoundSource.isPlaying && this.SoundSource.clip == this.manHit[4])
		{
			return;
		}
		this.Change(clip);
		this.Play();
	}
}
