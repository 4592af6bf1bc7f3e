/*
 * Pressing Space spawns fight-spirit effects from every non-null Target toward the enemy: one
 * randomly chosen target gets a single large effect, and the rest get small ones. The one
 * fight_make instance is reconfigured before each start call, so afterward its fields hold the
 * last target's settings.
 */
using UnityEngine;

public class Test_Create_Touki : MonoBehaviour {

    public GameObject[] Target;
    public GameObject enemy_object;

    public Shield.InGame.Effect.fightspirit_make fight_make;

    public float big_scale;
    public float small_scale;
    private int touki_percent = 85;

    // Update is called once per frame
    void Update () {
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            create_touki();
        }
	}

    public void create_touki()
    {
        // Range with int arguments excludes the upper bound, so the pick is 0 to Length-1; if that
        // slot is null, no target gets the large effect.
        int random_making = UnityEngine.Random.Range(0, Target.Length);
        for(int i = 0; i < Target.Length; i++)
        {
            if(Target[i] != null)
            {
                if (i == random_making)
                {
                    // Integer arithmetic gives 100 * 85 / 100 = 85.
                    fight_make.Touki_value = 100 * touki_percent / 100;
                    fight_make.scale = big_scale;
                    fight_make.circle_count = 1;
                    fight_make.enemy_transform = enemy_object.transform.position;
                    fight_make.player_object = Target[i];
                    fight_make.start(true);
                }

                else
                {
                    fight_make.Touki_value = 15;
                    fight_make.scale = small_scale;
                    fight_make.circle_count = 15;
                    fight_make.enemy_transform = enemy_object.transform.position;
                    fight_make.player_object = Target[i];
                    fight_make.start(false);
                }
            }
        }
    }
}
