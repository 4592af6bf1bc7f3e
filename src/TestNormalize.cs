/*
 * Each frame, logs the unit direction from b toward a twice, once through the normalized property
 * and once through in-place Normalize, so the two can be compared.
 */
using UnityEngine;

public class TestNormalize : MonoBehaviour
{
    public GameObject a;
    public GameObject b;

    void Update()
    {
       Vector3 vector = a.transform.position - b.transform.position;
       Vector3 test_vector2 = a.transform.position - b.transform.position;
       Vector3 normalize = vector.normalized;
       Debug.Log("test_vector3 : " + normalize.x + ":" + normalize.y + ":" + normalize.z);

       test_vector2.Normalize();
       Debug.Log("test_vector2 : " + test_vector2.x + ":" + test_vector2.y + ":" + test_vector2.z);
    }
}
