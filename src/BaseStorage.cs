/*
 * Places an item into a grid of slot objects. It either adds one to the stack of an item with the
 * same ID or instantiates a new item UI object in the first free slot. addToSlot scans the slots
 * in child order and calls createNewInventoryItem when it finds a free slot. It stores the slots
 * parent in _slotsGOg, which createNewInventoryItem uses to name the new object as the item name,
 * then '&', then the slots parent name. A stack increment returns null, and so does a grid with no
 * fitting slot; only a new object is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseStorage : MonoBehaviour
{
    public GameObject _slotsGOg;
    public GameObject _defaultSlotGO;

    /// <summary>
    /// Static and shared by all storages. Each addToSlot call resets it to 0 and sets it to 1 only
    /// when that call creates a new object, so it reads 0 after a stack increment or a failed add.
    /// </summary>
    public static int _itemCount;

    /*finds suitable slot to add item into*/
    public GameObject addToSlot(GameObject inventoryItem, GameObject _slotsGOa, GameObject _slotItemUIObject)
    {
        _itemCount = 0;
        _slotsGOg = _slotsGOa;
        //check if item can be staked and has same id
        if (_slotsGOa.transform.childCount == 1)
        {
            InventoryItem alreadyExistingInvItem = _slotsGOa.transform.GetChild(0).gameObject.GetComponent<InventoryItem>();
            if (alreadyExistingInvItem != null)
            {
                InventoryItem newInvItem = inventoryItem.GetComponent<InventoryItem>();    //item to add to slot
                if (newInvItem != null && alreadyExistingInvItem._itemStack < newInvItem._itemMaxStack &&
                    newInvItem._inventoryItemID.Equals(alreadyExistingInvItem._inventoryItemID))
                {
                    alreadyExistingInvItem._itemStack++;
                    alreadyExistingInvItem.updateItemStack();
                    alreadyExistingInvItem.GetComponent<Image>().overrideSprite = newInvItem._inventroyUI;
                }
            }
        }
        else if (_slotsGOa.transform.childCount == 0)
        {
            // With no children at all, the new object is parented directly under the slots parent
            // instead of under a slot.
            _itemCount++;
            return createNewInventoryItem(_slotsGOg.transform, inventoryItem, _slotItemUIObject);
        }
        // Slots are filled first-fit in child order, so an empty slot reached before a matching
        // stack gets a new object. For example, slots [empty, wood 1/5] plus wood gives a new wood
        // in slot 0, while [wood 4/5, empty] gives wood 5/5 and returns null.
        foreach (Transform slot in _slotsGOa.transform)
        {
            if (slot.childCount > 0)
            {
                InventoryItem existingInventoryItem = slot.transform.GetChild(0).gameObject.GetComponent<InventoryItem>();
                if (existingInventoryItem != null)
                {
                    InventoryItem inventoryItemAdd = inventoryItem.GetComponent<InventoryItem>();
                    if (inventoryItemAdd != null)
                    {
                        // The limit is the incoming item's _itemMaxStack; a slot already at that
                        // count is skipped.
                        if (existingInventoryItem._itemStack < inventoryItemAdd._itemMaxStack)
                        {
                            if (inventoryItemAdd._inventoryItemID.Equals(existingInventoryItem._inventoryItemID))
                            {
                                existingInventoryItem._itemStack++;
                                existingInventoryItem.updateItemStack();
                                existingInventoryItem.GetComponent<Image>().overrideSprite = inventoryItemAdd._inventroyUI;
                                foreach (Text text in existingInventoryItem.GetComponentsInChildren<Text>())
                                {
                                    if (text.name.Equals("stackNum"))
                                    {
                                        text.text = string.Empty + existingInventoryItem._itemStack;
                                    }
                                }
                                // Only one unit is added per call; after the break, control
                                // reaches the null return.
                                break;
                            }
                        }
                        else continue;
                    }
                }
            }
            else
            {  //create new object at this position
                _itemCount++;
                return createNewInventoryItem(slot.transform, inventoryItem, _slotItemUIObject);
            }
        }
         
        return null;
    }

    public GameObject createNewInventoryItem(Transform slot, GameObject inventoryItem, GameObject _slotItemUIObject)
    {
        if (_slotItemUIObject == null) {
            _slotItemUIObject = _defaultSlotGO;
        }
        GameObject newItemObject = Instantiate(_slotItemUIObject, new Vector3(0, 0, 0), Quaternion.identity);
        // Passing false keeps the prefab's local transform values, so the object sits in the
        // slot's layout rather than at its world position.
        newItemObject.transform.SetParent(slot.transform, false);

        if (_slotsGOg != null)
        {
            newItemObject.name = inventoryItem.name + "&" + _slotsGOg.name;
        }
        else newItemObject.name = inventoryItem.name;

        newItemObject.AddComponent<TranslationItem>();
        TranslationItem translationItem = newItemObject.GetComponent<TranslationItem>();

        // The source item must carry a TranslationItem, because its key, casing flag and value are
        // read directly here before localization runs.
        translationItem.translationKey = inventoryItem.GetComponent<TranslationItem>().translationKey;
        translationItem.isUpperCase = inventoryItem.GetComponent<TranslationItem>().isUpperCase;
        translationItem.translationValue = inventoryItem.GetComponent<TranslationItem>().translationValue;

        if(TranslationManager.instance != null)
        	TranslationManager.instance.setSingleLocalizedValueForItem(newItemObject.GetComponent<TranslationItem>());

        InventoryItem inventoryItemProperties = inventoryItem.GetComponent<InventoryItem>();
        if(inventoryItemProperties != null){
            if(inventoryItemProperties._typeOfItemIcon != null && newItemObject.GetComponent<DragHandler>() != null) {
                newItemObject.GetComponent<DragHandler>()._itemDescIcon.overrideSprite = inventoryItemProperties._typeOfItemIcon;
            } else if(newItemObject.GetComponent<DragHandler>() != null && newItemObject.GetComponent<DragHandler>()._itemDescIcon != null) {
                newItemObject.GetComponent<DragHandler>()._itemDescIcon.gameObject.SetActive(false);
            }

            Util.CopyComponent<InventoryItem>(inventoryItemProperties, newItemObject);
            newItemObject.GetComponentInChildren<Text>().text = translationItem.translationValue;
            newItemObject.GetComponent<Image>().overrideSprite = inventoryItemProperties._inventroyUI;
        }

        return newItemObject;
    }
}
