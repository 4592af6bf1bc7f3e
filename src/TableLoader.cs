/*
 * Turns JSON text assets from Resources into keyed row dictionaries. LoadJson reads and parses a
 * file, LoadTable unwraps an optional "data" wrapper, and ToTable builds each array element into a
 * row through ToValue, keyed by its GetKey(). The two generic methods copy that result into typed
 * dictionaries. ToValue walks the JSON recursively against the target type by reflection, so
 * nested classes, arrays and lists fill in the same way without attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Reads data tables from Resources: a table is a JSON array of rows, each row an object whose
/// keys are the row class's field names. Enums may be written by name or number.
/// </summary>
public static class TableLoader
{
    /// <summary>
    /// A whole table file, keyed by each row's GetKey(). A missing file gives an empty table.
    /// </summary>
    public static Dictionary<string, T> GetInstantTable<T>(string path) where T : IDataStruct
    {
        var result = new Dictionary<string, T>();
        foreach (var pair in LoadTable(path, typeof(T)))
        {
            // The cast holds because LoadTable built every row as typeof(T). Keys are already
            // unique, so Add never meets a duplicate.
            result.Add(pair.Key, (T)pair.Value);
        }
        return result;
    }

    /// <summary>
    /// One section of a file that holds several tables as {"tableName":[rows], ...}.
    /// </summary>
    public static Dictionary<string, T> GetEnemyCapacityTable<T>(string path, string tableName) where T : IDataStruct
    {
        var result = new Dictionary<string, T>();
        JsonData json = LoadJson(path);
        // A missing file, a top-level array or an absent section name each log and return an empty
        // table rather than throwing.
        if (json == null || !json.IsObject || !((IDictionary)json).Contains(tableName))
        {
            Debug.LogError("Table section not found: " + path + " : " + tableName);
            return result;
        }
        foreach (var pair in ToTable(json[tableName], typeof(T)))
        {
            result.Add(pair.Key, (T)pair.Value);
        }
        return result;
    }

    public static Dictionary<string, IDataStruct> LoadTable(string path, Type rowType)
    {
        JsonData json = LoadJson(path);
        if (json == null)
        {
            return new Dictionary<string, IDataStruct>();
        }
        // A file may also wrap its rows as {"data":[rows]}.
        if (json.IsObject && ((IDictionary)json).Contains("data"))
        {
            // Rows are then read from the wrapped array, and any other keys of the wrapper are
            // ignored.
            json = json["data"];
        }
        return ToTable(json, rowType);
    }

    static JsonData LoadJson(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("Table not found: " + path);
            return null;
        }
        return JsonMapper.ToObject(asset.text);
    }

    static Dictionary<string, IDataStruct> ToTable(JsonData rows, Type rowType)
    {
        var table = new Dictionary<string, IDataStruct>();
        if (rows == null || !rows.IsArray)
        {
            return table;
        }
        for (int i = 0; i < rows.Count; i++)
        {
            var row = (IDataStruct)ToValue(rows[i], rowType);
            // This uses indexer assignment, not Add, so when two rows share a key the later row
            // replaces the earlier one.
            table[row.GetKey()] = row;
        }
        return table;
    }

    /// <summary>
    /// Maps JSON onto a value of the given type: scalars, enums, arrays, lists and classes (by
    /// public field or property name).
    /// </summary>
    public static object ToValue(JsonData json, Type type)
    {
        if (json == null)
        {
            // Absent or null JSON gives the type's default: for example 0 for an int field, and
            // null for classes and nullable types.
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }
        // From here on, a nullable field is filled like its underlying type.
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(JsonData))
        {
            return json;
        }
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            // A JSON value that is not an array yields an empty array instead of an error. The
            // list branch below does the same.
            Array array = Array.CreateInstance(element, json.IsArray ? json.Count : 0);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(ToValue(json[i], element), i);
            }
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            Type element = type.GetGenericArguments()[0];
            for (int i = 0; json.IsArray && i < json.Count; i++)
            {
                list.Add(ToValue(json[i], element));
            }
            return list;
        }
        if (json.IsObject)
        {
            // The true argument lets a row class have a non-public parameterless constructor.
            object obj = Activator.CreateInstance(type, true);
            foreach (string key in json.Keys)
            {
                // Lookup is by exact, case-sensitive name. A public field wins over a property of
                // the same name, and keys with no match are skipped.
                FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    field.SetValue(obj, ToValue(json[key], field.FieldType));
                    continue;
                }
                PropertyInfo property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(obj, ToValue(json[key], property.PropertyType), null);
                }
            }
            return obj;
        }
        // Any other JSON kind, such as an object found where a scalar is wanted, is kept as its
        // JSON text.
        object scalar = json.IsString ? (string)json : json.IsBoolean ? (bool)json : json.IsInt ? (int)json
            : json.IsLong ? (long)json : json.IsDouble ? (double)json : (object)json.ToJson();
        if (type.IsEnum)
        {
            // Enum names match ignoring case, so "hard" and 1 both give Difficulty.Hard.
            return scalar is string ? Enum.Parse(type, (string)scalar, true) : Enum.ToObject(type, Convert.ToInt64(scalar));
        }
        if (type == typeof(string))
        {
            return Convert.ToString(scalar, CultureInfo.InvariantCulture);
        }
        if (type == typeof(object))
        {
            return scalar;
        }
        // Remaining targets convert with invariant culture. For example, a JSON 3 fills a float
        // field as 3f, and a JSON 1.5 put in an int field rounds to 2.
        return Convert.ChangeType(scalar, type, CultureInfo.InvariantCulture);
    }
}
