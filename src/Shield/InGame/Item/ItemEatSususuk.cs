/*
 * Flies one gold particle to Target_position and credits its value. It starts at Start_position
 * and moves along move_direction, scaled by times, until current_time passes sususuk_timing. It
 * then accelerates toward the target on every physics step. When it has covered 98% of the
 * distance, or has passed left of the target's x, it sends particleValue as gold through
 * InGameBarManager.UpdateBar and destroys itself.
 */
using UnityEngine;

namespace Shield.InGame.Item
{
	public class ItemEatSususuk : MonoBehaviour
	{
		public CommonRewardType  itemType;
		float                    current_time;
		public float             times;
		public float             sususuk_timing;
		public int               particleValue;
		public Vector3           direction;
		public Vector3           move_direction;
		public float             firstspeed;
		public float             secondspeed;
		float                    Basespeed;
		public Vector3           Start_position;
		public Vector3           Target_position;
		float                    total_distance;
		private JJakstate	     jjstate;
		Vector3 				 add_dir;
		bool					 End_Move = false;
		
		private enum JJakstate {
			first_move,
			stay_mode,
			second_move
		}
		
		void Start ()
		{
			gameObject.transform.position = Start_position;
			jjstate = JJakstate.first_move;
			Basespeed = 4f;
			// Normalising and then scaling makes times the launch speed; a zero move_direction
			// stays zero.
			move_direction.Normalize();
			move_direction *= times;
		}
		
		void FixedUpdate ()
		{
			// current_time stops advancing in second_move, so this block runs on every later step
			// and re-aims from the current position. total_distance stays the full distance from
			// Start_position to Target_position.
			if(current_time > sususuk_timing)
			{
				//방향 궤도 수정
				jjstate = JJakstate.second_move;
				direction = Target_position - new Vector3(transform.position.x, transform.position.y, Target_position.z);
				direction.Normalize();
				add_dir = new Vector3(direction.x,direction.y,0)*5.0f;
				total_distance = Vector3.Distance(Start_position , Target_position );
			}
			
			switch(jjstate)
			{
				case JJakstate.first_move :
					first_move();
					
					// Time counts only during the launch phase.
					current_time += Time.deltaTime;
					break;
				
				case JJakstate.second_move :
					second_move();
					break;
				
				default :
					second_move();
					break;
			}
		}

		void first_move()
		{
			transform.position += move_direction * Time.deltaTime*40.0f;
		}

		void second_move()
		{
			Vector3		current_position;
			float		current_distance;
			float		move_scala;
           
			
			current_position = transform.position;
			// The particle is measured with the target's z, so depth differences are ignored.
			current_distance = Vector3.Distance(new Vector3 (current_position.x , transform.position.y , Target_position.z) , Target_position );
			// Example: total_distance 100 with 10 left gives 0.9, and the particle keeps moving.
			move_scala = (total_distance-current_distance)/total_distance;
           
			// Speed grows by 10% on every step starting from 4, reaching about 10.4 after 10
			// steps.
			Basespeed *= 1.1f;
          
			add_dir = direction * Basespeed;
			
			if(move_scala < 0.98f )
				transform.position += add_dir * Time.deltaTime*40.0f;
			else
			{
				if(!End_Move)
				{
					// End_Move makes sure the value is counted once, even though the check below
					// runs in the same step.
					End_Move = true;
					
					RewardData dropitem = new RewardData() ;

					dropitem.type = "Gold";
					dropitem.amount = particleValue;

					GameData.Instance.ingamebarmng.UpdateBar(dropitem);
					Destroy (gameObject);
				}
			}
			

			if(!End_Move)
			{
				// Crossing to the left of the target's x also ends the flight and credits the same
				// value.
				if(transform.position.x < Target_position.x)
				{
					End_Move = true;
					RewardData dropitem = new RewardData() ;

					dropitem.type = "Gold";
					dropitem.amount = particleValue;

					GameData.Instance.ingamebarmng.UpdateBar(dropitem);

					Destroy (gameObject);
				}
			}
		}
	}
}
