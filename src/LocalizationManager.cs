using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up texts in the tab separated table Resources/localization.txt: a header line
/// "key, language names...", then one line a key. The chosen language is kept in PlayerPrefs.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    private const string LANGUAGE_PREFS = "Language";
    private const string TABLE = "localization";

    public static LocalizationManager instance;

    public Action onLanguageChanged;

    private string[] languages;
    private Dictionary<string, string[]> table;

    private void Awake()
    {
        instance = this;
        table = new Dictionary<string, string[]>();
        string[] lines = Resources.Load<TextAsset>(TABLE).text.Split('\n');
        languages = lines[0].TrimEnd('\r').Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].TrimEnd('\r').Split('\t');
            if (cells.Length > 1)
                table[cells[0]] = cells;
        }
    }

    /// <summary>
    /// Column of the chosen language; an unknown choice falls back to the first language.
    /// </summary>
    private int Column
    {
        get
        {
            int column = PlayerPrefs.GetInt(LANGUAGE_PREFS) + 1;
            return column < languages.Length ? column : 1;
        }
    }

    /// <summary>
    /// The key itself when the table has no text for it.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        string[] cells;
        if (key != null && table.TryGetValue(key, out cells) && Column < cells.Length && cells[Column] != string.Empty)
            return cells[Column];
        return key;
    }

    public string GetCurrentLanguage()
    {
        return languages[Column];
    }

    public void ChangeLanguage(int i)
    {
        PlayerPrefs.SetInt(LANGUAGE_PREFS, i);
        UpdateText();
    }

    public void UpdateText()
    {
        if (onLanguageChanged != null)
            onLanguageChanged();
    }
}
