/*
 * Empty component whose Start does nothing when the scene starts.
 */
using LitJson;
using UnityEngine;

public class TestJsonReader : MonoBehaviour
{
    void Start()
    {

    }
}
