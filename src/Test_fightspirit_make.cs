using System;
using System.Linq;
using Shield.InGame.Effect;
using UnityEngine;

/// <summary>
/// Test fightspirit_make.
/// </summary>
public class Test_fightspirit_make : MonoBehaviour
{
	/// <summary>
	/// The enemy_transform.
	/// </summary>
	public Vector3 enemy_transform;

	/// <summary>
	/// The player_object.
	/// </summary>
	public GameObject player_object;

	/// <summary>
	/// The circle_object.
	/// </summary>
	private GameObject circle_object;

	/// <summary>
	/// The mat.
	/// </summary>
	public Material mat;

	/// <summary>
	/// The touki_value.
	/// </summary>
	public int Touki_value;

	/// <summary>
	/// The flip.
	/// </summary>
	public bool Flip;

	/// <summary>
	/// The Min.
	/// </summary>
	public float Min;

	/// <summary>
	/// The Max.
	/// </summary>
	public float Max;

	/// <summary>
	/// The speed_M in.
	/// </summary>
	public float speed_Min;

	/// <summary>
	/// The speed_M ax.
	/// </summary>
	public float speed_Max;

	/// <summary>
	/// The sususuk_timing.
	/// </summary>
	public float sususuk_timing;

	/// <summary>
	/// The circle_count.
	/// </summary>
	public int circle_count;

	/// <summary>
	/// The scale.
	/// </summary>
	public float scale;

	/// <summary>
	/// The color.
	/// </summary>
	public Color color;

	/// <summary>
	/// The firstspeed.
	/// </summary>
	public float firstspeed;

	/// <summary>
	/// The secondspeed.
	/// </summary>
	public float secondspeed;

	/// <summary>
	/// The type of the movement.
	/// </summary>
	public move_type movetype;

	/// <summary>
	/// The degree.
	/// </summary>
	private float degree;

	/// <summary>
	/// The boom effect.
	/// </summary>
	public GameObject boomEffect;

	/// <summary>
	/// Movementtype.
	/// </summary>
	public enum move_type
	{
		/// <summary>
		/// The normal style.
		/// </summary>
		Normal_style,

		/// <summary>
		/// The guided style.
		/// </summary>
		Guided_style
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Builds the template quad before start() can be called, since start() scales and clones
		// circle_object and would fail if it were still unset.
		makecircle();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void start()
	{
		// Scaling the template before cloning gives every clone the same scale without touching
		// each copy.
		circle_object.transform.localScale = (Vector3.one * scale);

		for (int i = 0; i < circle_count; i++) {
			// Unity calls Start, not start, so this method runs only when called explicitly. Every
			// clone spawns at enemy_transform.
			var circle = Instantiate (circle_object, enemy_transform, Quaternion.identity) as GameObject;
			circle.renderer.material.color = color;

			var fscript = circle.AddComponent<fightspirit_move> ();
			fscript.player_object = player_object;
			// state_info is true only for Normal_style; Guided_style gives false.
			fscript.state_info = (movetype == move_type.Normal_style) ? true : false;
			// The angle is drawn in degrees from [Min, Max] and converted to radians. With (sin,
			// cos) as the direction, 0° points along +y and 90° along +x.
			this.degree = Mathf.Deg2Rad * UnityEngine.Random.Range (this.Min, this.Max);
			fscript.times = UnityEngine.Random.Range (speed_Min, speed_Max);
			fscript.sususuk_timing = this.sususuk_timing;
			fscript.move_direction = new Vector3 (Mathf.Sin (degree), Mathf.Cos (degree), 0);
			fscript.firstspeed = this.firstspeed;
			fscript.secondspeed = this.secondspeed;
			// Integer division drops the remainder. Touki_value 10 with 3 circles gives 3 each, 9
			// in total. With circle_count 0 the loop never runs, so this never divides by zero.
			fscript.touki_value = (int)(Touki_value / circle_count);

			// A single circle overrides the random time with 0.
			if (circle_count == 1)
				fscript.times = 0;
			
		}

		// One boom effect per call, however many circles spawn.
		Instantiate (boomEffect, enemy_transform, Quaternion.identity);

	}

	/// <summary>
	/// Makecircle this instance.
	/// </summary>
	private void makecircle()
	{
		// The template shares this object's parent and is put on layer 8.
		circle_object = new GameObject ("fight_spirits");
		circle_object.transform.parent = this.gameObject.transform.parent;
		circle_object.layer =8;
		circle_object.AddComponent<MeshFilter> ();
		circle_object.AddComponent<MeshRenderer> ();

		circle_object.renderer.castShadows = false;
		circle_object.renderer.receiveShadows = false;
		circle_object.renderer.material = mat;

		Mesh mesh = circle_object.GetComponent<MeshFilter> ().mesh;
		// A 2×2 quad centred on its pivot, so scale s gives a quad 2s units wide.
		mesh.vertices = new Vector3[] {
			new Vector3 (-1f, -1f, 0f),
			new Vector3 (1f, -1f, 0f),
			new Vector3 (-1f, 1f, 0f),
			new Vector3 (1f, 1f, 0f),
		};

		// Each UV matches the vertex at the same index: (0,0) bottom-left to (1,1) top-right.
		mesh.uv = new Vector2[] {
			new Vector2 (0f, 0f),
			new Vector2 (1f, 0f),
			new Vector2 (0f, 1f),
			new Vector2 (1f, 1f)
		};

		mesh.triangles = new int[] {
			0, 2, 1,
			1, 2, 3
		};


		// The template itself stays at (100, 100, 0); clones are placed at enemy_transform
		// instead.
		circle_object.transform.position = new Vector3 (100, 100, 0);

	}

}
