using UnityEngine;

namespace Shield.InGame.Effect{
	/// <summary>
	/// Slowtimer.
	/// 캐릭터 스킬 컷신 호출전에 실제 게임에 슬로우 적용 이펙트 출력을 위한 위해 정지후 동작될 클래스.
	/// 해당 클래스에 이벤트를 정의하여 캐릭터 발동 스킬에 따라 슬로우 이펙트를 정의.
	/// 
	/// 현재 : 스로우 확인을 위하여 사운드 출력만 가능함
	/// </summary>
	
	public class SlowTimer : MonoBehaviour {
		public float slowTime;

		public void startSlowTime(){
			// Slows game time to half speed. The meaning of the second argument is defined in
			// TimeManager.
			TimeManager.Instance.Slow(0.5f, true);
		}

		public void SoundPlay(){
			// Selects a fixed entry of the manHit sounds.
			int num = 4;
			GameData.Instance.soundManager.EventPlay(GameData.Instance.soundManager.manHit[num]);
		}

	}
}
