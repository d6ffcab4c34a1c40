/*
 * Switches a button's child Text or its own Image between a normal and a clicked colour; Settings
 * matches paramOne against quality names or resolution strings to decide which one is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtendedButton : MonoBehaviour {
    public string paramOne;
    public Color normalTextColor;
    public Color clickedTextColor;

    public void setTextColor() {
        GetComponentInChildren<Text>().color = normalTextColor;
    }

    public void setTextColorClicked()
    {
        GetComponentInChildren<Text>().color = clickedTextColor;
    }

    public void setButtonColor()
    {
        GetComponent<Image>().color = normalTextColor;
    }

    public void setButtonColorClicked()
    {
        GetComponent<Image>().color = clickedTextColor;
    }

}
