/*
 * Holds the current language's text table, an optional subtitle table and language-specific sprite
 * lookups from Resources. The tables are null until loaded, so SetLanguage must run before
 * GetLanguage, and with loadSubtitle set before GetSubtitle.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LanguageLocalization
{
    const string Chinese = "LanguageLocalization/Chinese";
    const string English = "LanguageLocalization/English";
    const string Subtitle = "LanguageLocalization/Subtitle";

    const string CNSprite = "LanguageLocalization/Sprites/CNSprite";
    const string ENGSprite = "LanguageLocalization/Sprites/ENGSprite";

    private static Dictionary<string, string> _languageDict;
    private static Dictionary<string, string> _subtitleDict;
    public static bool IsChinese;

    /// <summary>
    /// Returns null for a missing key, because TryGetValue leaves the out value at its default.
    /// </summary>
    public static string GetLanguage(string key)
    {
        string str;
        _languageDict.TryGetValue(key, out str);
        return str;
    }

    public static string GetSubtitle(string key)
    {
        string str;
        _subtitleDict.TryGetValue(key, out str);
        return str;
    }

    public static Sprite GetSprite(string name)
    {
        string path;
        if(IsChinese)
        {
            path = CNSprite;
        }
        else
        {
            path = ENGSprite;
        }
        // Loads directly from the language folder: name "Logo" under Chinese gives
        // LanguageLocalization/Sprites/CNSprite/Logo. GetImg adds a /UI/ folder to the same path.
        return Resources.Load<Sprite>(path + "/" + name);
    }

    public static Sprite GetImg(string name)
    {
        string path;
        if (IsChinese)
        {
            path = CNSprite;
        }
        else
        {
            path = ENGSprite;
        }
        return Resources.Load<Sprite>(path + "/UI/" + name);
    }

    public static void SetLanguage(string lang, bool loadSubtitle = false)
    {
        string path = lang == "Chinese" ? Chinese : English;
        // Any name other than "Chinese" selects the English table.
        IsChinese = lang == "Chinese" ? true : false;
        _languageDict = new Dictionary<string, string>();
        TextAsset txt = Resources.Load<TextAsset>(path);
        // Each non-empty line is key=value. A line without '=' throws on strValue[1], and a
        // repeated key throws from Add. Text after a second '=' is dropped, so a=b=c stores b
        // under a.
        string[] str = txt.text.Split('\n');
        for(int i = 0; i < str.Length; i++)
        {
            if (!string.IsNullOrEmpty(str[i]))
            {
                var strValue = str[i].Split('=');
                _languageDict.Add(strValue[0], strValue[1]);
            }
        }

        if (loadSubtitle)
        {
            LoadSubtitle();
        }
    }
    
    private static void LoadSubtitle()
    {
        _subtitleDict = new Dictionary<string, string>();
        TextAsset txt = Resources.Load<TextAsset>(Subtitle);
        string[] str = txt.text.Split('\n');
        for (int i = 0; i < str.Length; i++)
        {
            if (!string.IsNullOrEmpty(str[i]))
            {
                var strValue = str[i].Split('=');
                _subtitleDict.Add(strValue[0], strValue[1]);
            }
        }
    }
}
