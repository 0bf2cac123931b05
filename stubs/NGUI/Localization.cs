// Stand-in for NGUI's Localization (texts by key and language, from the CSV in Resources "Localization")
// and UILocalize (a label whose text follows a key).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>CSV: a header "KEY,English,Spanish,..." then one row a key; quoted fields as in RFC 4180.</summary>
public static class Localization
{
    static string[] languages;
    static Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
    static string selected;

    /// <summary>The header's languages; the shipped CSV is read on first use. Null when there is none.</summary>
    public static string[] knownLanguages
    {
        get
        {
            if (languages == null)
            {
                TextAsset asset = Resources.Load("Localization") as TextAsset;
                if (asset != null) LoadCSV(asset, false);
            }
            return languages;
        }
    }

    /// <summary>Setting a known language relocalizes every enabled UILocalize.</summary>
    public static string language
    {
        get
        {
            string[] known = knownLanguages;
            if (selected == null && known != null && known.Length > 0) selected = known[0];
            return selected;
        }
        set
        {
            string[] known = knownLanguages;
            if (known == null || Array.IndexOf(known, value) < 0 || value == selected) return;
            selected = value;
            foreach (UILocalize l in UnityEngine.Object.FindObjectsOfType<UILocalize>())
            {
                if (l.enabled) l.OnLocalize();
            }
        }
    }

    /// <summary>Reads the table; merge keeps keys the new text lacks (both with the same languages).</summary>
    public static bool LoadCSV(TextAsset asset, bool merge)
    {
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0 || rows[0].Count < 2) return false;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        if (!merge) texts = new Dictionary<string, string[]>();
        for (int i = 1; i < rows.Count; i++)
        {
            if (rows[i][0] != "") texts[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
        }
        return true;
    }

    /// <summary>The key's text in the current language; the key itself when there is none.</summary>
    public static string Get(string key)
    {
        string lang = language;
        int column = lang == null ? -1 : Array.IndexOf(languages, lang);
        string[] row;
        if (column >= 0 && texts.TryGetValue(key, out row) && column < row.Length && row[column] != "") return row[column];
        return key;
    }

    public static string Localize(string key) { return Get(key); }

    static List<List<string>> ParseCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(field.ToString());
                field.Clear();
                if (row.Count > 1 || row[0] != "") rows.Add(row);
                row = new List<string>();
            }
            else field.Append(c);
        }
        row.Add(field.ToString());
        if (row.Count > 1 || row[0] != "") rows.Add(row);
        return rows;
    }
}

/// <summary>Sets its object's UILabel text from its key on Start, when enabled again and on a language change.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;
    bool begun;

    void Start()
    {
        begun = true;
        OnLocalize();
    }

    void OnEnable()
    {
        if (begun) OnLocalize();
    }

    internal void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
    }
}
