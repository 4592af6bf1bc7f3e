/*
 * Moves an effect object in three phases driven from FixedUpdate. First it flies along
 * move_direction, whose length is set by times. After 0.3 s it slows linearly to a stop over
 * sususuk_timing. Then it homes on a point 13 units above player_object with a speed that is
 * multiplied on every step. It destroys itself within 10 units of the player or once it passes
 * left of the player's x. If state_info is false it starts in another_move, which does nothing,
 * and no phase ever advances.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class fightspirit_move : MonoBehaviour
	{
		float                       current_time;
		public float                times;
		public float                sususuk_timing;
		public GameObject           player_object;
		public int                  touki_value;
		public bool                 state_info;
		public Vector3              direction;
		public Vector3              move_direction;
		public float                firstspeed;
		public float                secondspeed;
		float                       Basespeed;
		Vector3                     Start_position;
		float						total_distance;
		private JJakstate			jjstate;
		Vector3 					add_dir;
		bool						test = false;
		bool						first = false;
		bool						End_Move = false;
		
		private enum JJakstate {
			first_move,
			stay_mode,
			second_move,
			another_move
		}
		
		void Start()
		{
			// current_time only advances in first_move and stay_mode, so an object started in
			// another_move never reaches either timed switch.
			if(state_info)
				jjstate = JJakstate.first_move;
			else
				jjstate = JJakstate.another_move;
			
			Basespeed = 1.05f;
			// Normalising and then scaling makes times the launch speed. Example: (3,4,0) with
			// times 2 becomes (1.2,1.6,0).
			move_direction.Normalize();
			move_direction *= times;
			
			first = false;
		}

		void FixedUpdate ()
		{
			// current_time stops advancing once second_move is reached, so this block runs on
			// every later step. The heading, Start_position and total_distance are recomputed each
			// step from the current position.
			if(current_time > sususuk_timing+0.30f)
			{
				//방향 궤도 수정
				jjstate = JJakstate.second_move;
				// The heading takes the player's z, so it stays in the x-y plane, and it is raised
				// 13 units above the player.
				direction = player_object.transform.position - new Vector3(transform.position.x, transform.position.y, player_object.transform.position.z) + new Vector3(0, 13.0f, 0);
				direction.Normalize();
				add_dir = new Vector3(direction.x,direction.y,0) * 5.0f;
				
				Start_position = transform.position;
				total_distance = Vector3.Distance(Start_position, player_object.transform.position );
			}
			else if(current_time > 0.30f && !first)
			{
				jjstate = JJakstate.stay_mode;
				direction = player_object.transform.position - new Vector3(transform.position.x, transform.position.y, player_object.transform.position.z) + new Vector3(0, 13.0f, 0);
				direction.Normalize();
				add_dir = new Vector3(direction.x,direction.y,0);
				first = true;
			}
			
			switch(jjstate)
			{
				case JJakstate.first_move :
					first_move();
					current_time += Time.deltaTime;
					break;
				
				case JJakstate.second_move :
					second_move();
					break;
			
				case JJakstate.another_move :
					another_move();
					break;
				
				case JJakstate.stay_mode :
					stay_mode();
					current_time += Time.deltaTime;
					break;
				default :
					second_move();
					break;
			}
		}

		void first_move()
		{
			// Position changes by move_direction × 40 per second of step time.
			transform.position += move_direction * Time.deltaTime * 40.0f;
		}

		void second_move()
		{
			float		current_distance;
			
			current_distance = Vector3.Distance(new Vector3 (transform.position.x , transform.position.y , player_object.transform.position.z) , player_object.transform.position );
			
			// Basespeed is multiplied on every step: by secondspeed while the 2D distance exceeds
			// half of total_distance, otherwise by firstspeed. Example: 1.05 with secondspeed 1.1
			// becomes about 1.40 after three steps.
			if(total_distance/2 < current_distance )
			{
				Basespeed *= secondspeed;
				add_dir = direction * Basespeed;
			}
			else
			{
				Basespeed *= firstspeed;
				add_dir = direction * Basespeed;
			}
			
			// The distance here is measured to the player itself, not to the point 13 units above
			// it that the heading aims at.
			if(current_distance >= 10.0f )
				transform.position += add_dir * Time.deltaTime * 40.0f;
			else
			{
				if(!End_Move)
				{
						if(!test)
						End_Move = true;
					
						Destroy(gameObject);
				}
			}
			
			if(!End_Move)
			{
				// Passing to the left of the player's x also ends the flight, even when the object
				// is still 10 or more units away.
				if(transform.position.x < player_object.transform.position.x)
				{
					if(!test)
					End_Move = true;
				
					Destroy(gameObject);
				}
			}
				
		}

		void stay_mode()
		{
			// The speed factor falls from 1 at current_time 0.30 to 0 at 0.30 + sususuk_timing.
			// Example: halfway through, it moves at half of first_move's speed.
			transform.position += move_direction*((sususuk_timing-(current_time-0.30f))/sususuk_timing) * Time.deltaTime *40.0f;
		}

		void another_move()
		{
		}
	}
}
