/*
 * Animates a dropped stone sprite along an arc into UI space. start_moving must be called first:
 * it spawns a drop effect, works out the target, records the start and caches the UI2DSprite.
 * After invoke_time it starts move_object. That coroutine interpolates from start to target over
 * 1/speed seconds, lowering the path by a sine curve, and settles on the target with another drop
 * effect. View_Object and Hide_Object use the sprite cached by start_moving.
 */
using UnityEngine;
using System.Collections;

namespace Shield.InGame.Effect
{
    public class stone_moving : MonoBehaviour
    {
        float moving_timer = 0.0f;
        float total_distance = 0.0f;
        public float speed;
        public float height_control_value;
        public float invoke_time;
        public Vector3 target_position;
        public Vector3 First_start_postion;
        public Vector3 transform_postion;
        private UI2DSprite ui2dsprite_component;
        
        public void start_moving()
        {
            MakeDropEffect();
            // Invoke never runs the call at once, so target_position and First_start_postion set
            // below are ready when move_object starts.
            Invoke("nextmoving", invoke_time);
            
            // The world point (1,1,1) is projected through the game camera to the screen, then
            // back into the UI camera's world.
            target_position = UICamera.mainCamera.ScreenToWorldPoint(GameData.Instance.MainCamera_Object.GetComponent<Camera>().WorldToScreenPoint(Vector3.one));
            Debug.Log(target_position);
            // Subtracting z along forward flattens the target onto z = 0.
            target_position -= Vector3.forward * target_position.z;
            
            First_start_postion = transform.position;
            
            ui2dsprite_component = GetComponent<UI2DSprite>();
        }
        
        void nextmoving()
        {
            StartCoroutine(move_object());
        }
        
        public void View_Object()
        {
            ui2dsprite_component.enabled = true;
        }
        
        public void Hide_Object()
        {
            ui2dsprite_component.enabled = false;
        }
        
        IEnumerator move_object()
        {
            // moving_timer is clamped to exactly 1.0 below, so this inequality ends the loop on
            // the frame it reaches 1.
            while (moving_timer != 1.0f)
            {
                moving_timer += Time.deltaTime * speed;
                if (moving_timer > 1.0f)
                {
                    moving_timer = 1.0f;
                }
                
                Vector3 move_scala = target_position - First_start_postion;
                total_distance = Vector3.Distance(target_position, First_start_postion);
                // Fraction of the straight-line distance covered so far. Example: a total of 10
                // with 3 left gives 0.7.
                float current_move_scala = (total_distance - Vector3.Distance(target_position, transform.position)) / total_distance;
                
                if (current_move_scala < 0.98f)
                {
					transform_postion = First_start_postion + move_scala * moving_timer;
					// The sine offset is 0 at both ends and largest at moving_timer 0.5, where it
					// is 1/height_control_value down. Example: height_control_value 4 drops the
					// midpoint by 0.25.
					transform.position = transform_postion - new Vector3(0, Mathf.Sin(Mathf.PI * moving_timer) / height_control_value, 0);
                }
                else
                {
                    // From 98% coverage on, the object is placed on the target and a drop effect
                    // is spawned on each frame the loop still runs.
                    transform.position = target_position;
                    MakeDropEffect();
                }
                yield return null;
            }
        }
        
        void MakeDropEffect()
        {
            GameObject itemDropObject = Instantiate(ObjectLoader.Load("effect/itemdrop/Itemdrop_effect"), transform.position + Vector3.back, Quaternion.identity) as GameObject;
            itemDropObject.SetActive(true);
        }
    }
}
