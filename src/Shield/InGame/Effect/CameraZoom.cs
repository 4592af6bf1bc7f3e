/*
 * Drives the main camera's orthographic zoom as a small state machine. Setup methods or outside
 * code set current_state, and Update turns each action state into one Zoom_Animation coroutine and
 * then parks at Zoom_fix. The coroutine changes orthographicSize and position once per frame. A
 * zoom-in moves the camera from startPosition toward endPosition in step with the shrinking size.
 * A zoom-out restores the base size and the origin and removes this component, and the death
 * sequence zooms in, holds, zooms out and also removes it. Background visibility is switched
 * through GameData alongside these moves.
 */
using UnityEngine;
using System.Collections;

namespace Shield.InGame.Effect
{
	public class CameraZoom : MonoBehaviour {
		public enum CharacterType
		{
			player,
			enemy,
		}

		public enum Camera_state
		{
			Zoom_in,
			Zoom_out,
			Zoom_fix,
			Zoom_in_free,
			Zoom_out_free,
			Zoom_in_CharacterDie,
			Zoom_out_CharacterDie,
			AnimationPlaying,
			Zoom_in_Blackout,
			Zoom_out_Blackout,
		}

		private CharacterType characterType;

		public Camera Maincamera;
		/// <summary>
		/// 40 is the resting size that zoom-outs return to, and 30 is the skill zoom-in target;
		/// Start raises them to 53 and 40 when DeviceSettings.IsTablet.
		/// </summary>
		private float BaseCameraOrthographicSize = 40.0f;
		private float BaseCameraZoominSize = 30.0f;
		public float camera_size;
		public Transform Player_Character;
		public float animation_time;
		public float current_time;
		public float targetSize;
		private Vector3 temp_position;

		public Camera_state current_state = Camera_state.Zoom_fix;

		private Vector3 startPosition;
		private Vector3 endPosition;
		private float cameraBaseorthographicSize;
		private bool ani_use = false;

		public Transform radialline;
		/// <summary>
		/// Scale of radialline at the base size, shrunk in proportion as the camera zooms in.
		/// </summary>
		private Vector3 SkillBGScaleValue = new Vector3(0.6f, 0.55f, 1.0f);

		void Start()
		{
			if(DeviceSettings.IsTablet)
			{
				this.BaseCameraOrthographicSize = 53.0f;
				this.BaseCameraZoominSize = 40.0f;
			}
		}

		/// <summary>
		/// Binds the main camera and the character to frame, and arms Zoom_in so the next Update
		/// starts the skill zoom.
		/// </summary>
		public void SetUp(Transform transform, CharacterType charactertype)
		{	
			Maincamera = GameData.Instance.MainCamera_Object.camera;
			this.Player_Character = transform;
			this.characterType = charactertype;
			this.current_state = Camera_state.Zoom_in;
			this.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Arms the death zoom with the camera placed 13 units above the character at z -18; the
		/// zoom target is targetSize, which this method leaves as it was.
		/// </summary>
		public void CharacterDieSetUp(Transform transform)
		{	
			Maincamera = GameData.Instance.MainCamera_Object.camera;
			this.Player_Character = transform;
			this.current_state = Camera_state.Zoom_in_CharacterDie;
			Maincamera.transform.position = new Vector3(this.Player_Character.position.x, this.Player_Character.position.y + 13.0f,-18.0f);
		}

		void Update () {
		
				// Each action state lasts one frame: it starts its coroutine and switches to
				// Zoom_fix, so the coroutine is started only once.
				switch(current_state)
				{
				case Camera_state.Zoom_in:
	                    this.ani_use = true;
	                	// The starting size is stored so that the coroutine can turn the size
	                	// change into a 0 to 1 progress ratio.
	                	cameraBaseorthographicSize = Maincamera.orthographicSize;
						// Players are framed 10 units to the right of the character and enemies 10
						// units to the left, both 13 units up at z 0.
						if(this.characterType == CharacterType.player)
						{	
							SetPosition(Maincamera.transform.position, 
	            				           new Vector3(this.Player_Character.position.x + 10f, this.Player_Character.position.y + 13f, 0f));
						}
						else
						{
							SetPosition(Maincamera.transform.position, 
		            				           new Vector3(this.Player_Character.position.x - 10f, this.Player_Character.position.y + 13f, 0f));
						}
					
	                	GameData.Instance.background.setActive_false();
						StartCoroutine(Zoom_Animation(Camera_state.Zoom_in, this.BaseCameraZoominSize));
						current_state = Camera_state.Zoom_fix;
										
					break;
					
				case Camera_state.Zoom_in_Blackout:
					
					this.ani_use = true;
	                GameData.Instance.background.setActive_false();
					// Uses the Zoom_in animation with the base size as target, together with the
					// start size and positions stored by the last Zoom_in or Zoom_out.
					StartCoroutine(Zoom_Animation(Camera_state.Zoom_in, this.BaseCameraOrthographicSize));
					current_state = Camera_state.Zoom_fix;
						
					break;
						
				case Camera_state.Zoom_out:
	                    this.ani_use = true;
	                	cameraBaseorthographicSize = Maincamera.orthographicSize;
	                	SetPosition(Maincamera.transform.position, Vector3.zero);
	                	StartCoroutine(Zoom_Animation(Camera_state.Zoom_out, this.BaseCameraZoominSize));
						current_state = Camera_state.Zoom_fix;
										
					break;
					
				case Camera_state.Zoom_out_Blackout:
				    this.ani_use = true;
	            	GameData.Instance.background.setActive_true();
					StartCoroutine(Zoom_Animation(Camera_state.Zoom_out, this.BaseCameraOrthographicSize));
					current_state = Camera_state.Zoom_fix;
						
					break;
					
				case Camera_state.Zoom_fix:
					
					break;
					
				case Camera_state.Zoom_in_free:

					StartCoroutine(Zoom_Animation(Camera_state.Zoom_in_free, this.targetSize));
					current_state = Camera_state.Zoom_fix;

					break;
					
				// Zoom_out_free is entered inside the coroutine after Zoom_in_free, so setting it
				// as current_state starts nothing.
				case Camera_state.Zoom_out_free:
					
					
					
					break;
					
				case Camera_state.Zoom_in_CharacterDie:
					ani_use = false;
					GameData.Instance.background.setActive_false();
					StartCoroutine(Zoom_Animation(Camera_state.Zoom_in_CharacterDie, this.targetSize));
					current_state = Camera_state.Zoom_fix;
					
					break;
					
				case Camera_state.Zoom_out_CharacterDie:
					ani_use = false;
					GameData.Instance.background.setActive_true();
					StartCoroutine(Zoom_Animation(Camera_state.Zoom_out_CharacterDie, this.targetSize));
					current_state = Camera_state.Zoom_fix;

					break;
				}
		
			// Once the framed character is gone, the next frame starts the normal zoom-out, which
			// removes this component.
			if(this.Player_Character == null)
			{
				current_state = Camera_state.Zoom_out;
				return;
			}
		
		}

		private void SetPosition(Vector3 start, Vector3 end)
		{
			this.startPosition = start;
			this.endPosition = end;
		}
		
		/// <summary>
		/// Returns the offset along start to end, scaled by the ratio; callers add startPosition,
		/// so a ratio of 0 gives start and 1 gives end.
		/// </summary>
		private Vector3 GetCameraPosition(float currentRatio)
		{	
			Vector3 point = this.endPosition - this.startPosition;		
			return point * currentRatio;
		}
	
		/// <summary>
		/// Loops once per frame until its state reaches an end. The state can advance inside the
		/// loop, so free zoom and death zoom chain several phases in one coroutine.
		/// </summary>
		IEnumerator Zoom_Animation(Camera_state state, float camera_size)
		{	
			bool ani_end = true;
			
			while(ani_end)
			{
				switch (state)
				{
				case Camera_state.Zoom_in:
					
					// With CameraZoom_Use off the loop keeps running without changing size, and
					// only radialline is rescaled.
					if(GameData.Instance.CameraZoom_Use)
					{
						if(Maincamera.orthographicSize>camera_size)
						{
							Maincamera.orthographicSize -= 2.0f * Time.timeScale;
							// Progress is the size shrunk so far over the total shrink; e.g. base
							// 40, target 30 and size 34 give (40-34)/(40-30) = 0.6, so the camera
							// is 60% of the way. Steps are 2 per frame times timeScale, so a
							// timeScale of 0 freezes the zoom.
							Maincamera.transform.position = this.startPosition + 
									this.GetCameraPosition((cameraBaseorthographicSize - Maincamera.orthographicSize) / (cameraBaseorthographicSize - camera_size));
							
						}
						else
						{
							Maincamera.orthographicSize = camera_size;
							Maincamera.transform.position = this.startPosition + this.GetCameraPosition(1.0f);
							ani_end = false;
							ani_use = false;
						}
					}
	
					if(this.radialline != null)
					{
						// E.g. size 30 on base 40 gives 0.75, so radialline becomes (0.45, 0.4125,
						// 0.75).
						float scale_data = Maincamera.orthographicSize / this.BaseCameraOrthographicSize;
						this.radialline.localScale = this.SkillBGScaleValue * scale_data;
					}
					
					break;					
				
				case Camera_state.Zoom_out:
	
					// The zoom-out is instant: base size and origin are set in one frame, the
					// background is shown again and the component removes itself.
					Maincamera.orthographicSize = this.BaseCameraOrthographicSize;
					Maincamera.transform.position = Vector3.zero;
					ani_end = false;
					ani_use = false;
					
					GameData.Instance.background.setActive_true();
	
					DestroyImmediate (this);
					
					break;
					
				case Camera_state.Zoom_in_free:
					
					// The free zoom overshoots: it shrinks 1.5 per frame to 4 below targetSize,
					// then grows 0.75 per frame back to targetSize; e.g. target 40 dips to 36 and
					// returns.
					if(Maincamera.orthographicSize > camera_size - 4.0f)
					{
						Maincamera.orthographicSize -= 1.5f * Time.timeScale;
					}
					else
					{
						Maincamera.orthographicSize = camera_size - 4.0f;
						state = Camera_state.Zoom_out_free;
					}
					
					break;
	
				case Camera_state.Zoom_out_free:
					
					if(Maincamera.orthographicSize < camera_size)
					{
						Maincamera.orthographicSize += 0.75f * Time.timeScale;
					}
					else
					{
						Maincamera.orthographicSize =  camera_size;
						ani_end = false;
					}
					
					break;
					
				case Camera_state.Zoom_in_CharacterDie:
					
					if(Maincamera.orthographicSize > camera_size)
					{
						Maincamera.orthographicSize -= 1.0f * Time.timeScale;
					}
					else
					{
						ani_use = false;
						Maincamera.orthographicSize = camera_size;
						state = Camera_state.AnimationPlaying;
					}
					break;
					
					case Camera_state.AnimationPlaying:
						
					// Once the death zoom reaches targetSize, the camera holds for 2.5 seconds
					// before zooming back out.
					yield return new WaitForSeconds(2.5f);
					state = Camera_state.Zoom_out_CharacterDie;
						
					break;
					
				case Camera_state.Zoom_out_CharacterDie:
					// The death zoom-out always returns to the base size rather than targetSize,
					// then recentres at the origin and removes this component.
					if(Maincamera.orthographicSize < this.BaseCameraOrthographicSize)
					{
						Maincamera.orthographicSize += 0.75f * Time.timeScale;
					}
					else
					{
						Maincamera.orthographicSize = this.BaseCameraOrthographicSize;
						Maincamera.transform.position = Vector3.zero;
						ani_end = false;
	
						
						DestroyImmediate (this);
					}
					
					break;
				}
					
				yield return new WaitForEndOfFrame();
			}
	
		}

	}
}
