using UnityEngine;
using System.Collections;

namespace Shield.InGame.Effect
{
	/// <summary>
	/// Lightning strike: the bolt drops in and lengthens, then fades. Each strike spawns the next
	/// one, cycling start_number 0→1→2→0.
	/// </summary>
	public class LightningAnimation : MonoBehaviour {
		public MeshRenderer lighttexture;
		public int start_number;
		public int lightning_count;
		
		public float change_timing = 0.50f;  						//처음 생기고 다 길어지기까지 걸리는 시간
		public float localscale_x = 5.0f;  							//번개의 길이
		public float localscale_z = 0.50f;
		public float scale_z_limit = 3.50f;
		public GameObject back_shadow;  							//번개사이에 색을 줘서 파고 들어간것처럼 보일것.
		private float currentTime;									//시간의 총합. 이 변수에 시간을 더해서 현재시간 체크.
		private float TempTime;
		private int make_obj =0;
		private int bunjjuck_count;
		void Awake()
		{
			currentTime = 0.0f;
			bunjjuck_count = 0;

			// The chain of strikes continues only while start_number is below lightning_count.
			if(start_number<lightning_count)
				StartCoroutine(make_object());
			
			StartCoroutine(BunJJuck());
		}
		IEnumerator BunJJuck()
		{
			while (true)
			{
				// Five toggles 0.05 s apart flicker the shadow for about 0.25 s and leave it in
				// the opposite state.
				if(bunjjuck_count < 5)
				{
					if(back_shadow != null)
					{
						if(back_shadow.activeSelf)
							back_shadow.SetActive(false);
						else
							back_shadow.SetActive(true);
		
						bunjjuck_count++;
						yield return new WaitForSeconds (0.05f);
					}
					else
					{
						break;
					}
				}
				else
				{
					break;	
				}
			}
		}
		
		IEnumerator make_object()
		{	
			while(true)
			{
				make_obj++;
				
				// The first pass only waits, so the next strike appears about 1 s after this one.
				if(make_obj>1)
				{
					if(back_shadow != null)
						back_shadow.SetActive(true);
					// Strike x position is 20 for start_number 0, -20 for 1, and 0 for 2.
					float vector_x =20;
					if(start_number==1)
					{
						vector_x=-20;
					}
					else if(start_number==2)
					{
						vector_x=0;
					}
			
					//Instantiate 한 객체는 이름 뒤에 (clone)이 붙게 된다.
					GameObject bbb = Instantiate(lighttexture.gameObject) as GameObject;
					bbb.name = "Lightning";
					
					//복제 후 UvAnimation을 제대로 못읽어 들여서 활성화해줌.
					bbb.GetComponent<uvanimation>().enabled = true;
					
					// Alpha goes back to 1 because the source may already be partly faded.
					bbb.renderer.materials[0].color = new Color(bbb.renderer.materials[0].color.r, bbb.renderer.materials[0].color.g, bbb.renderer.materials[0].color.b, 1.0f);
					bbb.transform.position = new Vector3(vector_x,100,95.0f);
					// Z scale 0 makes the clone start with no length; FixedUpdate grows it.
					bbb.transform.localScale = new Vector3(localscale_x,1,0);
					
					//옆트인 삼형제(?) 객체가 더 있는지 체크.
					if(start_number==2)
						bbb.GetComponent<LightningAnimation>().start_number = 0;
					else
						bbb.GetComponent<LightningAnimation>().start_number = start_number + 1;
					
					//다시 만들지 않게 지워주고
					Destroy(this.gameObject);
					break;
				}
				yield return new WaitForSeconds (1.0f);
			}
		}
		
		void FixedUpdate () {
			if(lightning_count >0)
			{
				//번개가 쳐지는 이 오브젝트의 개별적인 시간을 총 합하여 currentTime에 더해주는데,
				currentTime += Time.unscaledDeltaTime;
				
				if(change_timing > currentTime)
				{
				//	changeTime 대비 현재 시간
				TempTime = currentTime / change_timing;
				}
				else
				{
					TempTime = 1;
				}
				
				// y moves from 100 down to 24. Example: change_timing 0.5 at 0.25 s gives t 0.5, y
				// 62.
				lighttexture.gameObject.transform.transform.position = new Vector3(this.transform.position.x,24+76*(1-TempTime),95.0f);

				// Grows 0.4 z per fixed step up to 3.5, and only within change_timing × 3.5
				// seconds (1.75 s by default).
				if(lighttexture.gameObject.transform.localScale.z < scale_z_limit && currentTime < change_timing * scale_z_limit)
					lighttexture.gameObject.transform.localScale += Vector3.forward * 0.40f;
				else if(this.gameObject.renderer.materials[0].color.a > 0 && TempTime >= 1)
				{
					this.gameObject.GetComponent<uvanimation>().enabled = false;
					this.gameObject.renderer.materials[0].color -= new Color(0,0,0,0.05f);
				}
			}
		}		
	}
}
