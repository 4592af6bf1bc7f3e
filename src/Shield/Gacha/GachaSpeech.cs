/*
 * Shows a gacha speech bubble after a delay and can remove it after a set time. Update counts
 * startDelay down in place, then activates speechObject once. When remainDuration is non-zero, it
 * destroys its own game object once that many more seconds pass: a delay of 0.5 and a duration of
 * 2 show the bubble at 0.5 seconds and remove it after about 2.5. SetLine picks a random texture
 * for the given mode.
 */
using UnityEngine;

namespace Shield.Gacha
{
	public class GachaSpeech : MonoBehaviour
	{
		[SerializeField] protected UnityEngine.GameObject speechObject;
		[SerializeField] protected UITexture speechTexture;

		[SerializeField] private Texture[] premiumTextImage;
		[SerializeField] private Texture[] timeTextImage;
		[SerializeField] private Texture[] normalTextImage;

		public float startDelay;
		public float remainDuration;
		private float elapsedTime;
		private bool setActiveOnce;
		public bool ignoreTimeScale = true;

		private void Update()
		{
			// NGUI's RealTime is used by default, so the timing ignores Time.timeScale.
			var deltaTime = !ignoreTimeScale ? Time.deltaTime : RealTime.deltaTime;
			if (startDelay > 0.0f)
			{
				startDelay -= deltaTime;
			}
			else
			{
				if (!setActiveOnce)
				{
					speechObject.SetActive(true);
					setActiveOnce = true;
				}

				if (remainDuration != 0.0f)
				{
					elapsedTime += deltaTime;
					if (elapsedTime > remainDuration)
					{
						DestroySpeechBubble();
					}
				}
			}
		}

		public void SetLine(GachaMode gachaMode)
		{
			var selectText = -1;
			switch (gachaMode)
			{
				case GachaMode.Premium:
					// Random.Range with ints excludes the upper bound, so any index of a non-empty
					// array can be chosen.
					selectText = Random.Range(0, premiumTextImage.Length);
					speechTexture.mainTexture = premiumTextImage[selectText];
					break;

				case GachaMode.Time:
					selectText = Random.Range(0, timeTextImage.Length);
					speechTexture.mainTexture = timeTextImage[selectText];
					break;

				case GachaMode.Normal:
					selectText = Random.Range(0, normalTextImage.Length);
					speechTexture.mainTexture = normalTextImage[selectText];
					break;
			}
			DimensionsTool.MakeDimensionsOnHeight(speechTexture);
		}

		public void Reset()
		{
			elapsedTime = 0;
		}

		public void DestroySpeechBubble()
		{
			Destroy(gameObject);
		}
	}
}
