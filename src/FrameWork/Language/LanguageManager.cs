using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language: Assets/Resources/Language/&lt;Language&gt;.txt, "full/key&lt;TAB&gt;text"
/// a line ('#' starts a comment line, "\n" in a text is a newline). Texts with {0}... are filled
/// from the arguments.
/// </summary>
public static class LanguageManager
{
    static SystemLanguage s_currentLanguage = SystemLanguage.English;
    static Dictionary<string, string> s_contents;

    /// <summary>
    /// English: the one language the build ships.
    /// </summary>
    public static SystemLanguage CurrentLanguage
    {
        get { return s_currentLanguage; }
    }

    public static bool CurrentLanguageIsChinese()
    {
        return s_currentLanguage == SystemLanguage.Chinese || s_currentLanguage == SystemLanguage.ChineseSimplified
            || s_currentLanguage == SystemLanguage.ChineseTraditional;
    }

    public static bool ContainsFullKeyName(string key)
    {
        return Contents.ContainsKey(key);
    }

    /// <summary>
    /// The text of the key; a key the language lacks is logged and returned as it is.
    /// </summary>
    public static string GetContentByKey(string key, params object[] args)
    {
        if (!Contents.ContainsKey(key))
        {
            Debug.LogError("LanguageManager: no text for key ->" + key + "<- in " + s_currentLanguage);
        }
        return TryGetContent(key, args);
    }

    /// <summary>
    /// The text of the key, or the key itself when it is not one (table cells may hold plain text).
    /// </summary>
    public static string TryGetContent(string key, params object[] args)
    {
        string content;
        if (key == null || !Contents.TryGetValue(key, out content))
        {
            content = key;
        }
        return args.Length == 0 || content == null ? content : string.Format(content, args);
    }

    static Dictionary<string, string> Contents
    {
        get
        {
            if (s_contents == null)
            {
                s_contents = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>("Language/" + s_currentLanguage);
                if (asset == null)
                {
                    Debug.LogError("LanguageManager: no language file " + s_currentLanguage);
                    return s_contents;
                }
                foreach (string line in asset.text.Replace("\r", "").Split('\n'))
                {
                    int tab = line.IndexOf('\t');
                    if (tab < 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    s_contents[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                }
            }
            return s_contents;
        }
    }
}
