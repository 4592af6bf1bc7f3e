/*
 * Handles story sound steps. VoiceEffectPlay plays a voice clip and shows soundIcon until voice
 * playback ends. BGMPlay swaps and starts, or stops, the background music. Both call endevent
 * right away without waiting for the audio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Shield.Story
{
    public class SoundController : MonoBehaviour
    {
        public Action endevent;
        public GameObject soundIcon;

        public void VoiceEffectPlay(VoiceEffect voiceEffect)
        {
            SoundManager.Instance.VoiceSoundEffectPlay("voicesound/" + voiceEffect.voiceEffectName, false);

            StartCoroutine(VoiceIconViewer());

            endevent();
        }

        IEnumerator VoiceIconViewer()
        {
            soundIcon.SetActive(true);

            // Polled once per frame; the icon is hidden as soon as no VoiceSE sound is playing.
            while (SoundManager.Instance.SoundPlayCheck(EnumSet.SoundType.VoiceSE))
            {
                yield return null;
            }

            soundIcon.SetActive(false);
        }

        public void BGMPlay(BGMPlayAndStop bgmPlayAndStop)
        {
            if (bgmPlayAndStop.playCheck)
            {
                AudioClip audio = ObjectLoader.Load<AudioClip>("sound/" + bgmPlayAndStop.bgmName);

                // The loaded clip replaces BGM channel 0 before that channel is played.
                SoundManager.Instance.Change(audio, EnumSet.SoundType.BGM, 0);

                SoundManager.Instance.Play(EnumSet.SoundType.BGM, 0);
            }
            else
            {
                SoundManager.Instance.Stop(EnumSet.SoundType.BGM);
            }

            endevent();
        }
    }
}
