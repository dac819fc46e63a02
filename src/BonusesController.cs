using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the menu's bonuses panel: descriptions[i] shows the localized text of keys[i].
/// </summary>
public class BonusesController : MonoBehaviour
{
    public List<Text> descriptions;
    public List<string> keys;

    private void Start()
    {
        LocalizationManager.instance.onLanguageChanged += UpdateView;
    }

    public void UpdateView()
    {
        for (int i = 0; i < descriptions.Count; i++)
            descriptions[i].text = LocalizationManager.instance.GetLocalizedValue(keys[i]);
    }
}
