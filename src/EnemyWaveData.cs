using System.Collections.Generic;

/// <summary>
/// The enemies of one battle wave and their formation (key: waveId).
/// </summary>
public class EnemyWaveData : IDataStruct
{
    public class WaveObject
    {
        public int templateId;
        public string enemyCapacityTable;
        public int minLevel;
        public int maxLevel;
    }

    public string waveId;
    public int formationNumber;
    public List<WaveObject> wave;

    /// <summary>
    /// Each capacity table the wave's enemies use, once.
    /// </summary>
    public List<string> GetEnemyCapacityTableList()
    {
        var names = new List<string>();
        foreach (WaveObject item in wave)
        {
            if (!names.Contains(item.enemyCapacityTable))
            {
                names.Add(item.enemyCapacityTable);
            }
        }
        return names;
    }

    /// <summary>
    /// The template id of the enemy in each slot of the wave, in slot order.
    /// </summary>
    public int[] GetEnemyTemplateIds()
    {
        var ids = new int[wave.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = wave[i].templateId;
        }
        return ids;
    }

    public override string GetKey()
    {
        return waveId;
    }
}
