using UnityEngine;

/// <summary>
/// Where each enemy of a wave stands (key: formationNumber).
/// </summary>
public class FormationData : IDataStruct
{
    public class Point
    {
        public float x;
        public float y;
        public float z;

        public Vector3 GetVector3()
        {
            return new Vector3(x, y, z);
        }
    }

    public int formationNumber;
    public Point[] position;

    public override string GetKey()
    {
        return formationNumber.ToString();
    }
}
