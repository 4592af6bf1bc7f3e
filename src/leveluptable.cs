/*
 * Times one call to random using realtimeSinceStartup and logs the elapsed seconds; random draws a
 * million integers and logs how many were zero, while calc sums and logs a power curve over levels
 * 1 to 99 for each multiplier from 1 to 5.
 */
using UnityEngine;

public class leveluptable : MonoBehaviour {

	const float t = 1.0204082f;
	public int A;
	public int level;
	private float elaspedTime;
	private System.Text.StringBuilder sb;
	// Use this for initialization
	void Awake () {
		sb = new System.Text.StringBuilder ();

		elaspedTime = Time.realtimeSinceStartup;

		random();

		elaspedTime = Time.realtimeSinceStartup - elaspedTime;

		Debug.Log ("time: " + elaspedTime);
	}

	void random()
	{
		int re = 0;

		for(int i = 0; i < 1000000; ++i)
		{
			// With integer arguments the upper bound is excluded, so draws are 0 to 4 and about a
			// fifth of them, near 200,000, are zero.
			int rand = Random.Range (0, 5);

			if (rand == 0)
				re++;
		}

		Debug.LogError ("profit!! " + re);
	}

	void calc()
	{
		float total = 0;

		for(int j = 1; j < 6; ++j)
		{
			A = j;

			for(int i = 1; i < 100; ++i)
			{
				float re = 0;
				// At i = 1 the base is 0, so re is 0; at i = 2 re equals A times t raised to 2.5.
				re = A * Mathf.Pow ((i-1) * t, 2.5f);
				total += re;

				sb.AppendLine (i + " : " + re);
			}

		}

		Debug.Log ("total: " + total);

		Debug.Log (sb.ToString ());
	}
}
