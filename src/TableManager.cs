using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables, each loaded once on first use from Resources/data/&lt;row class name&gt;.
/// </summary>
public class TableManager
{
    private static TableManager instance;

    public static TableManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TableManager();
            }
            return instance;
        }
    }

    private readonly Dictionary<Type, Dictionary<string, IDataStruct>> tables = new Dictionary<Type, Dictionary<string, IDataStruct>>();

    public Dictionary<string, IDataStruct> GetTable<T>() where T : IDataStruct
    {
        Dictionary<string, IDataStruct> table;
        if (!tables.TryGetValue(typeof(T), out table))
        {
            table = TableLoader.LoadTable("data/" + typeof(T).Name, typeof(T));
            tables.Add(typeof(T), table);
        }
        return table;
    }

    /// <summary>
    /// A typed copy of the table, in the table's order.
    /// </summary>
    public Dictionary<string, T> GetTableTypeValue<T>() where T : IDataStruct
    {
        var result = new Dictionary<string, T>();
        foreach (var pair in GetTable<T>())
        {
            result.Add(pair.Key, (T)pair.Value);
        }
        return result;
    }

    /// <summary>
    /// The row with this key, or null when the key is null or not in the table.
    /// </summary>
    public T GetDataByKey<T>(string key) where T : IDataStruct
    {
        IDataStruct row;
        if (key == null || !GetTable<T>().TryGetValue(key, out row))
        {
            return null;
        }
        return (T)row;
    }

    /// <summary>
    /// Loads the string bags into Localization, as the title screen does, for scenes started
    /// without passing through it.
    /// </summary>
    public void GetStringBag()
    {
        TextAsset system = Resources.Load<TextAsset>("data/SystemStringBag");
        TextAsset message = Resources.Load<TextAsset>("data/MessageStringBag");
        if (system == null || message == null)
        {
            Debug.LogError("invalid Localization.csv...");
            return;
        }
        Localization.LoadCSV(system.bytes, false);
        Localization.AddCSVFile(message.bytes);
        Localization.language = Locale.CurrentLocalString;
    }
}
