/*
 * Spawns circle_count orbs at enemy_transform. Each orb gets a fightspirit_move component set up
 * with the player target, a random direction, speeds and an equal integer share of Touki_value.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
    /// <summary>
    /// Sends fighting-spirit orbs from a beaten enemy to a player character, which collects their
    /// touki_value.
    /// </summary>
    public class fightspirit_make : MonoBehaviour
    {
        public Vector3 enemy_transform;
        public GameObject player_object;
        public GameObject circle_prefab;
        public int Touki_value;
        public int circle_count = 1;
        public float scale = 1f;
        public float speed_Min = 0.5f;
        public float speed_Max = 1f;
        public float firstspeed = 1f;
        public float secondspeed = 2f;

        /// <summary>
        /// A big orb flies straight to the player; small ones scatter first.
        /// </summary>
        public void start(bool big)
        {
            for (int i = 0; i < circle_count; i++)
            {
                // Without a prefab, a bare GameObject named "fight_spirits" is created, which has
                // only a Transform.
                GameObject circle = circle_prefab != null ? Instantiate(circle_prefab, enemy_transform, Quaternion.identity) as GameObject : new GameObject("fight_spirits");
                // Needed for the bare GameObject path, which does not take a position at creation.
                circle.transform.position = enemy_transform;
                circle.transform.localScale = Vector3.one * scale;
                fightspirit_move move = circle.AddComponent<fightspirit_move>();
                move.player_object = player_object;
                move.state_info = !big;
                // A random angle turned into a unit vector on the X-Y plane; for example, 90
                // degrees gives (1, 0, 0).
                float degree = Mathf.Deg2Rad * Random.Range(0f, 360f);
                move.move_direction = new Vector3(Mathf.Sin(degree), Mathf.Cos(degree), 0f);
                // Big orbs get times 0; small ones get a random value between speed_Min and
                // speed_Max.
                move.times = big ? 0f : Random.Range(speed_Min, speed_Max);
                move.firstspeed = firstspeed;
                move.secondspeed = secondspeed;
                // Integer division: 10 over 3 orbs gives 3 each, so 9 in all is handed out.
                move.touki_value = circle_count > 0 ? Touki_value / circle_count : 0;
            }
        }
    }
}
