/*
 * Reveals the background image from the top in proportion to how many episode rows are shown, plus
 * the open mission panel. The fill is applied at once or after a 0.1 second UniRx timer.
 */
using UnityEngine;
using UniRx;
using System;

public class EpisodeBackImageController : MonoBehaviour
{
	#region constant
	const float EPISODE_HEIGHT = 120f;
	const float MISSION_HEIGHT = 155f;
	const float IMAGE_FULL_HEIGHT = 605f;
	#endregion
	#region exported
	[SerializeField]
	UI2DSprite backgroundImage;
	#endregion
	#region public
	public enum Timing {
		Delay,
		Immediate,
	}
	public void SetFillAmount(int episodeCount, bool chapterOpened, bool missionOpened, Timing timing)
	{
		if (!chapterOpened || episodeCount == 0) {
			backgroundImage.fillAmount = 0f;
			return;
		}

		float replaceMissionHeight = missionOpened ? MISSION_HEIGHT : 0;

		// With 3 episodes and the mission open, the bottom is 3*120+155 = 515 and the fill is
		// 515/605, about 0.85. With 5 episodes and no mission it is 600/605. Anything past 605 is
		// clamped to 1.
		float imageBottomPosition = (float)episodeCount*EPISODE_HEIGHT+replaceMissionHeight;
		float fillAmount = imageBottomPosition/IMAGE_FULL_HEIGHT;

		if (fillAmount > 1f) {
			fillAmount = 1f;
		}
		switch (timing) {
		case Timing.Delay:
			// The fill value is worked out now, but it is only written when the timer fires.
			Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => {
				this.AdjustFillAmount(fillAmount);
			});
			break;
		case Timing.Immediate:
			this.AdjustFillAmount(fillAmount);
			break;
		}
	}
	#endregion
	#region private
	void AdjustFillAmount(float amount) {
		backgroundImage.fillAmount = amount;
	}
	#endregion
}
