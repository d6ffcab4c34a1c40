/*
 * Per-item data set in the inspector, holding icon, ID, stack limits, prices, type and crafting
 * entries. updateItemStack shows the current count in the item's stack label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    [Header("Item Icon")]
    public Sprite _inventroyUI;
    [Header("Item ID")]
    public string _inventoryItemID;
    public int _itemMaxStack;
    public Material _material;
    public GameObject _usableItem;
    public int _goldWorth;
    public int _goldBuy;
    public string _toSlotType;
    public float _timeTofinishItem;
    public string _inventoryDescription;
    public int _itemStack;
    public int craftReciave;
    [Header("FOOD or WATER or HEALINGPLANT")]
    public string _typeOfItem;
    public Sprite _typeOfItemIcon;
    public Sprite _typeOfItemIcon2;
    public Sprite _typeOfItemIcon3;
    /// <summary>
    /// Both crafting arrays start with six null entries unless the inspector assigns values.
    /// </summary>
    public string[] _invItemsToCraft = new string[6];
    public string[] _invItemsCountToCraft = new string[6];

    /// <summary>
    /// Rewrites every child Text named "stackNum" from _itemStack, so callers change _itemStack
    /// first and then call this.
    /// </summary>
    public void updateItemStack()
    {
        foreach (Text t in GetComponentsInChildren<Text>())
        {
            if (t.name.Equals("stackNum"))
            {
                t.text = string.Empty + _itemStack;
            }
        }
    }
}
