/*
 * Fills an item info panel with an icon, name and description, and closes it by deactivating its
 * own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryInfoWindow : MonoBehaviour {

    public Text _itemName;
    public Text _itemDescription;
    public Image _itemIcon;

    public void setItems(Sprite icon, string name, string desc){
        _itemIcon.overrideSprite = icon;
        _itemName.text = name;
        _itemDescription.text = desc;
    }

    public void closeWindow(){
        this.gameObject.SetActive(false);
    }
}
