/// <summary>
/// A quest mission's table row (key: missionId).
/// </summary>
public class MissionData : IDataStruct
{
    public string missionId;
    public int ConsumeAP;
    public int Stage_level;
    public string[] propertyPreview;
    /// <summary>
    /// One array per wave; a battle picks one EnemyWaveData id at random from each.
    /// </summary>
    public int[][] WaveTable;
    public string backGround;
    public string comicCover;

    public override string GetKey()
    {
        return missionId;
    }
}
