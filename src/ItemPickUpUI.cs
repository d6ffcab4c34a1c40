using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the name and icon of a picked-up item for a moment.
/// </summary>
public class ItemPickUpUI : MonoBehaviour
{
    public GameObject _itemPickUpPanel;
    public Text _itemName;
    public Image _itemIcon;

    public void showItemPickUI(string name, Sprite icon)
    {
        _itemName.text = name;
        _itemIcon.overrideSprite = icon;
        _itemPickUpPanel.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(hideItemPickUI());
    }

    private IEnumerator hideItemPickUI()
    {
        yield return new WaitForSeconds(2.5f);
        _itemPickUpPanel.SetActive(false);
    }
}
