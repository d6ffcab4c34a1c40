/*
 * LocalizationData and LocalizationItem are serializable key and value pairs. TranslationItem runs
 * tryTranslate on Start: when a TranslationManager.instance exists, it passes itself to
 * setSingleLocalizedValueForItem and then writes translationValue into its Text component, in
 * upper case if isUpperCase is set.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class TranslationItem : MonoBehaviour
{
    public string translationKey;
    public string translationValue;
    public bool isUpperCase;

    private void Start()
    {
        tryTranslate();
    }

    public void tryTranslate()
    {
        // With no manager, nothing changes; tryTranslate is public, so it can be called again
        // later.
        if (TranslationManager.instance != null)
        {
            TranslationManager.instance.setSingleLocalizedValueForItem(this);
            setValue();
        }
    }

    public void setValue()
    {
        // A null or empty value leaves the Text untouched, and so does a missing Text component.
        if (!string.IsNullOrEmpty(translationValue))
        {
            Text textComp = this.GetComponent<Text>();
            if (textComp != null)
            {
                if (isUpperCase)
                    textComp.text = translationValue.ToUpper();
                else
                    textComp.text = translationValue;
            }
        }
    }
}
