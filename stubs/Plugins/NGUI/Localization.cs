// Stand-in for NGUI (Tasharen) Localization and UILocalize: CSV string bags keyed by language.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    // key -> one value per language column (mLanguages order)
    static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string[] mLanguages = new string[0];
    static string mLanguage;
    static int mIndex = -1;

    // The selected language; until one is set, the first language column of the loaded bags.
    public static string language
    {
        get => mLanguage ?? (mLanguages.Length > 0 ? mLanguages[0] : null);
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            SelectIndex();
            UILocalize.LocalizeAll();
        }
    }

    static void SelectIndex()
    {
        mIndex = mLanguage == null ? 0 : Array.IndexOf(mLanguages, mLanguage);
        if (mIndex < 0) mIndex = 0;
    }

    // Loads a CSV bag: first row "KEY,Lang1,Lang2...", then "key,value1,value2...".
    // Without merge the bag replaces what was loaded; with it, its keys are added (later ones win).
    public static bool LoadCSV(byte[] bytes, bool merge = false) => Load(bytes, merge, true);

    // Adds a bag to the loaded ones. A language name given selects that language;
    // without overwrite, keys already loaded keep their values.
    public static bool AddCSVFile(byte[] bytes, string language = null, bool overwrite = true)
    {
        bool ok = Load(bytes, true, overwrite);
        if (language != null) Localization.language = language;
        return ok;
    }

    static bool Load(byte[] bytes, bool merge, bool overwrite)
    {
        if (bytes == null) return false;
        var rows = ParseCSV(Decode(bytes));
        if (rows.Count == 0 || rows[0].Count < 2) return false;
        if (!merge) { mDictionary.Clear(); mLanguages = new string[0]; }

        var header = rows[0];
        var map = new int[header.Count];
        for (int c = 1; c < header.Count; ++c)
        {
            string lang = header[c].Trim();
            int idx = Array.IndexOf(mLanguages, lang);
            if (idx < 0)
            {
                idx = mLanguages.Length;
                Array.Resize(ref mLanguages, idx + 1);
                mLanguages[idx] = lang;
                foreach (var k in new List<string>(mDictionary.Keys))
                {
                    var v = mDictionary[k];
                    Array.Resize(ref v, mLanguages.Length);
                    mDictionary[k] = v;
                }
            }
            map[c] = idx;
        }
        for (int r = 1; r < rows.Count; ++r)
        {
            var row = rows[r];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
            if (!mDictionary.TryGetValue(row[0], out var vals) || vals.Length < mLanguages.Length)
            {
                var nv = new string[mLanguages.Length];
                if (vals != null) Array.Copy(vals, nv, vals.Length);
                vals = nv;
            }
            for (int c = 1; c < header.Count && c < row.Count; ++c)
                if (overwrite || vals[map[c]] == null) vals[map[c]] = row[c];
            mDictionary[row[0]] = vals;
        }
        SelectIndex();
        return true;
    }

    // The value for the current language, or the key itself when no bag has it.
    public static string Get(string key)
    {
        if (key == null) return null;
        if (mIndex < 0) SelectIndex();
        if (mDictionary.TryGetValue(key, out var vals) && mIndex < vals.Length && vals[mIndex] != null) return vals[mIndex];
        return key;
    }

    static string Decode(byte[] b)
    {
        int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
        return Encoding.UTF8.GetString(b, start, b.Length - start);
    }

    // RFC 4180 style: quoted fields, doubled quotes, commas and newlines inside quotes.
    static List<List<string>> ParseCSV(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"')
                {
                    if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); ++i; }
                    else quoted = false;
                }
                else sb.Append(ch);
            }
            else if (ch == '"') { quoted = true; any = true; }
            else if (ch == ',') { row.Add(sb.ToString()); sb.Clear(); any = true; }
            else if (ch == '\r' || ch == '\n')
            {
                if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
                if (any || sb.Length > 0) { row.Add(sb.ToString()); rows.Add(row); }
                row = new List<string>(); sb.Clear(); any = false;
            }
            else { sb.Append(ch); any = true; }
        }
        if (any || sb.Length > 0) { row.Add(sb.ToString()); rows.Add(row); }
        return rows;
    }
}

// Sets the text of its UILabel (or the sprite of its UISprite) from Localization.Get(key).
public class UILocalize : MonoBehaviour
{
    static readonly List<UILocalize> active = new List<UILocalize>();

    public string key;
    bool mStarted;

    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            var lbl = GetComponent<UILabel>();
            if (lbl != null) { lbl.text = value; return; }
            var sp = GetComponent<UISprite>();
            if (sp != null) sp.spriteName = value;
        }
    }

    protected virtual void OnEnable()
    {
        if (!active.Contains(this)) active.Add(this);
        if (mStarted) OnLocalize();
    }

    protected virtual void OnDisable() { active.Remove(this); }

    protected virtual void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    public virtual void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null) key = lbl.text;
        }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }

    internal static void LocalizeAll()
    {
        foreach (var loc in active.ToArray())
            if (loc && loc.isActiveAndEnabled) loc.OnLocalize();
    }
}
