using System.Collections;
using LitJson;

/// <summary>
/// Server replies wrap their payload as {"status":"ok","result":[{...}]}.
/// </summary>
public static class JsonDataExtensions
{
    /// <summary>
    /// The first element of the array under key, the value itself when it is not an array, or
    /// null when the key is missing or the array is empty.
    /// </summary>
    public static JsonData FirstArrayData(this JsonData json, string key)
    {
        if (json == null || !json.IsObject || !((IDictionary)json).Contains(key))
        {
            return null;
        }
        JsonData value = json[key];
        if (value != null && value.IsArray)
        {
            return value.Count > 0 ? value[0] : null;
        }
        return value;
    }
}
