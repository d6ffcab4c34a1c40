using UnityEngine;

public partial class TranslationManager
{
    /// <summary>
    /// the json text of a language from Resources/Languages, empty for an unknown language
    /// </summary>
    string checkLang(string lang)
    {
        TextAsset langFile = Resources.Load<TextAsset>("Languages/" + lang);
        return langFile != null ? langFile.text : string.Empty;
    }
}
