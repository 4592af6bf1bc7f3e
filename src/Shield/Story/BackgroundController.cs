/*
 * Plays the story background. Create and Destroy show or remove the background image, either at
 * once or through a fade tween. TextPrint types out localized narration one character at a time,
 * and Effect switches flash, shake, speed-line and damage overlays. Each step reports completion
 * through the shared endevent callback set by the owner. Most do so immediately; typed text
 * reports when it finishes or is skipped.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Linq;

namespace Shield.Story
{
    public class BackgroundController : MonoBehaviour
    {
        const string BackgroundImage = "Image/InGame/Story/";
        [SerializeField]
        UITexture backgroundImage;
        [SerializeField]
        UITexture backgroundFlashObject;
        [SerializeField]
        UITexture backgroundIntensiveObject;
        [SerializeField]
        GameObject backgroundBlowDamageObject;
        [SerializeField]
        GameObject backgroundCutDamageObject;

        public UILabel context;
        public Action endevent;
        private string CurrentText;
        private float  TextSpeed = 1;

        public void Create(BackgroundCreate backgroundCreate)
        {
            // The background is loaded as a Sprite and only its texture is used. "None" shows it
            // instantly and reports done; any other method starts the fade-in without calling
            // endevent here.
            backgroundImage.mainTexture = (ObjectLoader.Load(BackgroundImage + backgroundCreate.backgroundName, false) as Sprite).texture;

            if(backgroundCreate.appearanceMethod.Contains("None"))
            {
                endevent();
            }
            else
            {
                backgroundImage.gameObject.GetComponent<TweenAlpha>().PlayForward();
            }
        }

        public void Destroy(BackgroundDestroy backgroundDestroy)
        {
            if (backgroundDestroy.appearanceMethod.Contains("None"))
            {
                backgroundImage.mainTexture = null;
                endevent();
            }
            else
            {
                // Setting tweenFactor to 1 first makes the reverse fade start from fully visible.
                backgroundImage.gameObject.GetComponent<TweenAlpha>().tweenFactor = 1;
                backgroundImage.gameObject.GetComponent<TweenAlpha>().PlayReverse();
            }
        }

        public void TextPrint(BackgroundText backgroundText)
        {
            CurrentText = null;
            // The language is chosen by a substring of Localization.language, with English as the
            // fallback. TextParsing also returns the typing speed through TextSpeed.
            if (Localization.language.Contains("Japan"))
            {
                CurrentText = TextParsing.Parsing(backgroundText.context.japan, context, out TextSpeed);
            }
            else if (Localization.language.Contains("Korea"))
            {
                CurrentText = TextParsing.Parsing(backgroundText.context.korea, context, out TextSpeed);
            }
            else
            {
                CurrentText = TextParsing.Parsing(backgroundText.context.english, context, out TextSpeed);
            }
            context.fontSize += 15;
            // The coroutine is started by name so that SkipTextWrite can stop it with
            // StopCoroutine under the same name.
            StartCoroutine("TextWirte");
        }

        public IEnumerator TextWirte()
        {
            StringBuilder text = new StringBuilder();

            // NGUI colour tags in square brackets are appended without delay, and the label is not
            // refreshed inside them. A tag such as "[ff0000]" therefore appears in one step and
            // never shows half-written.
            bool colorStart = false;
            foreach (char charData in CurrentText.ToCharArray())
            {
                text.Append(charData);

                if (charData == '[')
                {
                    colorStart = true;
                    continue;
                }
                else if(charData == ']')
                {
                    colorStart = false;
                    context.text = text.ToString();
                    continue;
                }
                else if (!colorStart)
                {
                    context.text = text.ToString();
                    // Each visible character waits 0.1 / TextSpeed seconds; TextSpeed 2 gives 0.05
                    // seconds per character.
                    yield return new WaitForSeconds(0.1f / TextSpeed);
                }
            }
            endevent();
        }

        public void SkipTextWrite()
        {
            StopCoroutine("TextWirte");
            // Skipping shows the whole parsed text at once and reports completion as the finished
            // coroutine would.
            context.text = CurrentText;
            endevent();
        }

        public void DisableEffect(GameObject effectObject)
        {
            // Reports completion, then hides the given effect object. BlowDamage and CutDamage in
            // Effect activate their objects without calling endevent themselves.
            endevent();
            effectObject.SetActive(false);
        }

        public void Effect(BackgroundEffect backgroundEffect)
        {
            BackgroundEffectValue backgroundEffectValue = StringToEnumConverter.Convert<BackgroundEffectValue>(backgroundEffect.effect);

            switch (backgroundEffectValue) {
                // None turns the overlays off, stops the shake and puts the image back at its
                // origin.
                case BackgroundEffectValue.None:
                    backgroundFlashObject.gameObject.SetActive(false);
                    backgroundImage.GetComponent<TweenPosition>().enabled = false;                    
                    backgroundImage.gameObject.transform.localPosition = Vector3.zero;
                    backgroundIntensiveObject.gameObject.SetActive(false);
                    backgroundFlashObject.gameObject.SetActive(false);
                    backgroundCutDamageObject.gameObject.SetActive(false);
                    endevent();
                    break;
                case BackgroundEffectValue.Shake:
                    backgroundImage.GetComponent<TweenPosition>().PlayForward();
                    endevent();
                    break;
                case BackgroundEffectValue.FlashRed:
                    backgroundFlashObject.gameObject.SetActive(true);
                    backgroundFlashObject.color = Color.red;
                    endevent();
                    break;
                case BackgroundEffectValue.FlashBlue:
                    backgroundFlashObject.gameObject.SetActive(true);
                    backgroundFlashObject.color = Color.blue;
                    SoundManager.Instance.SoundEffectPlay("sound/SE_9029", false);
                    endevent();
                    break;
                case BackgroundEffectValue.FlashYellow:
                    backgroundFlashObject.gameObject.SetActive(true);
                    backgroundFlashObject.color = Color.yellow;
                    endevent();
                    break;
                case BackgroundEffectValue.IntensiveLine:
                    backgroundIntensiveObject.gameObject.SetActive(true);
                    endevent();
                    break;
                // These two cases only activate the overlay and play a sound; unlike the other
                // cases they do not call endevent.
                case BackgroundEffectValue.BlowDamage:
                    backgroundBlowDamageObject.gameObject.SetActive(true);
                    SoundManager.Instance.SoundEffectPlay("sound/SE_9003", false);
                    break;
                case BackgroundEffectValue.CutDamage:
                    backgroundCutDamageObject.gameObject.SetActive(true);
                    SoundManager.Instance.SoundEffectPlay("sound/SE_9007", false);
                    break;
            }
        }
    }
}
