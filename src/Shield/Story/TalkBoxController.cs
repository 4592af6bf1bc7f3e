/*
 * Shows a talk box line with a typewriter effect. TextPrint shows the box and highlights the
 * speaker. It then picks the text for the current language through TextParsing, which also sets
 * TextSpeed, and starts the TextWirte coroutine. The coroutine's natural end and SkipTextWrite
 * both call endevent, which StoryCall assigns before each call. Effect shows or hides the box and
 * finishes at once.
 */
using System;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;

namespace Shield.Story
{
	public class TalkBoxController : MonoBehaviour
	{
		[SerializeField]
		private CharacterStruct leftCharacter;

		[SerializeField]
		private CharacterStruct centerCharacter;

		[SerializeField]
		private CharacterStruct rightCharacter;

		/// <summary>
		/// Set through TextParsing's out parameter. Each visible character waits 0.1 / TextSpeed
		/// seconds, so a speed of 2 gives 0.05 s.
		/// </summary>
		private float TextSpeed = 1f;

		public UILabel context;

		public GameObject Background;

		public Coroutine startCoroutine;

		public Action endevent;

		private string CurrentText;

		public void TextPrint(TalkBox talkBox)
		{
			if (!Background.activeSelf)
			{
				Background.SetActive(true);
				context.gameObject.SetActive(true);
			}
			CharacterPosition characterPosition = StringToEnumConverter.Convert<CharacterPosition>(talkBox.position);
			SelectCharacter(characterPosition);
			CurrentText = null;
			// The language is matched by substring: Japan first, then Korea, and English
			// otherwise.
			if (Localization.language.Contains("Japan"))
			{
				CurrentText = TextParsing.Parsing(talkBox.context.japan, context, out TextSpeed);
			}
			else if (Localization.language.Contains("Korea"))
			{
				CurrentText = TextParsing.Parsing(talkBox.context.korea, context, out TextSpeed);
			}
			else
			{
				CurrentText = TextParsing.Parsing(talkBox.context.english, context, out TextSpeed);
			}
			// The coroutine is started by name so that StopCoroutine("TextWirte") in SkipTextWrite
			// can stop it.
			startCoroutine = StartCoroutine("TextWirte");
		}

		public IEnumerator TextWirte()
		{
			StringBuilder stringBuilder = new StringBuilder();
			bool colorStart = false;
			// Characters from '[' through ']' are added without a delay or label update, so a
			// bracketed tag appears whole once ']' arrives.
			foreach (char charData in CurrentText.ToCharArray())
			{
				stringBuilder.Append(charData);
				if (charData == '[')
				{
					colorStart = true;
				}
				else if (charData == ']')
				{
					colorStart = false;
					context.text = stringBuilder.ToString();
				}
				else
				{
					if (colorStart)
					{
						continue;
					}
					context.text = stringBuilder.ToString();
					yield return new WaitForSeconds(0.1f / TextSpeed);
				}
			}
			// After the last character, the shake tween is stopped and the position reset before
			// the end is signalled.
			TalkboxShakeReset();
			endevent();
		}

		private void TalkboxShakeReset()
		{
			GetComponent<TweenPosition>().enabled = false;
			base.gameObject.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Shows the whole CurrentText at once and reports the event as finished.
		/// </summary>
		public void SkipTextWrite()
		{
			StopCoroutine("TextWirte");
			context.text = CurrentText;
			endevent();
		}

		/// <summary>
		/// Only Left and Right change which character is shown; any other position leaves both as
		/// they are.
		/// </summary>
		public void SelectCharacter(CharacterPosition characterPosition)
		{
			switch (characterPosition)
			{
			case CharacterPosition.Left:
				leftCharacter.EnableCharacter();
				rightCharacter.DisableCharacter();
				break;
			case CharacterPosition.Right:
				leftCharacter.DisableCharacter();
				rightCharacter.EnableCharacter();
				break;
			}
		}

		/// <summary>
		/// Finishes at once by calling endevent inside StoryCall's dispatch.
		/// </summary>
		public void Effect(TalkBoxEnable talkBoxEffect)
		{
			if (talkBoxEffect.enable)
			{
				context.gameObject.SetActive(true);
				Background.gameObject.SetActive(true);
			}
			else
			{
				context.gameObject.SetActive(false);
				Background.gameObject.SetActive(false);
			}
			endevent();
		}
	}
}
