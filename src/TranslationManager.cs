/*
 * Keeps one persistent instance holding a key-to-text dictionary for the current language and
 * pushes those texts into scene TranslationItem components. Awake registers the instance and loads
 * the saved language if one is set; LoadLocalizedText rebuilds the dictionary from JSON and
 * refreshes every item, while the lookup methods read that dictionary and return an empty string
 * when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Xml.Serialization;


public partial class TranslationManager : MonoBehaviour {

    /// <summary>
    /// Replaced on every load; null before the first load, which lookups treat as having no
    /// translations.
    /// </summary>
    private Dictionary<string, string> localizedText;
    public static TranslationManager instance;

    // Use this for initialization
    void Awake()
    {
        // A later copy, for example one placed in another scene, destroys itself before it can
        // replace the registered instance or reload text.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);

        if (Game.current.isLanguageSet)
        {

            LoadLocalizedText(Game.current.language);
        }
    }

    /// <summary>
    /// method to change the language of all translation items
    /// </summary>
    public void OnChangeLanguage()
    {
        foreach (TranslationItem translationItem in FindObjectsOfType<TranslationItem>())
        {
            string value = GetLocalizedValue(translationItem.translationKey);
            // Items without an entry keep their current text instead of being blanked.
            if (!string.IsNullOrEmpty(value))
            {
                translationItem.translationValue = value;
                translationItem.setValue();
            }
        }
        // Once the items are updated, a world map in the scene reloads its intro.
        if (FindObjectOfType<WorldMapController>() != null)
        {

            FindObjectOfType<WorldMapController>().loadIntro();
        }
    }

    /// <summary>
    /// method to set a single item
    /// </summary>
    /// <param name="translationItem"></param>
    public void setSingleLocalizedValueForItem(TranslationItem translationItem)
    {
        string value = GetLocalizedValue(translationItem.translationKey);
        if (!string.IsNullOrEmpty(value))
        {
            translationItem.translationValue = value;
        }
    }

    /// <summary>
    /// get the translation for a single item
    /// </summary>
    /// <param name="key"></param>
    public string getSingleLocalizedValueForKey(string key)
    {
        string value = GetLocalizedValue(key);
        if (!string.IsNullOrEmpty(value))
        {
            return value;
        }

        return string.Empty;
    }

    /// <summary>
    /// load the translation json for a language
    /// </summary>
    /// <param name="lang"></param>
    public void LoadLocalizedText(string lang)
    {
        lang = checkLang(lang);
        localizedText = new Dictionary<string, string>();

        // The value returned by checkLang is parsed as JSON. An empty result leaves the dictionary
        // empty, so every lookup returns an empty string until the next load.
        if (lang != null && !lang.Equals(string.Empty))
        {
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(lang);
            for (int i = 0; i < loadedData.items.Length; i++)
            {
                // Duplicate keys keep the first value: a="x" followed by a="y" stores a as "x".
                if (!localizedText.ContainsKey(loadedData.items[i].key))
                {
                    localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
                }
            }

            // Items are refreshed only when at least one entry was stored.
            if (loadedData.items.Length > 0 && localizedText.Count > 0)
            {
                OnChangeLanguage();
            }
        }
        else
        {
            Debug.Log("Cannot find file!");

            if (FindObjectOfType<WorldMapController>() != null)
            {

                FindObjectOfType<WorldMapController>().loadIntro();
            }
        }
    }

    /// <summary>
    /// and here you can get the translated text for an translation key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetLocalizedValue(string key)
    {
        string result = string.Empty;
        if (localizedText != null && localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }
}
