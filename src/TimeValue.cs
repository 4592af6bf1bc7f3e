/*
 * Holds a time split into whole seconds and hundredths, filled by CalculateTime.
 */
using UnityEngine;

public class TimeValue {
    public float second;
    public float ms;
}
