/*
 * Drives the container screen for whatever object InteractMenuController reports as the
 * interaction target. On enable, it reads that object's SaveObjectHelper, builds containerSlots
 * slots if none exist, and replays the saved list of item IDs through addToSlot. On disable, it
 * writes slot contents back to that list as one ID per stack unit and destroys the slots. Items
 * dragged in from the player arrive through HasChanged. A sell total is shown only when the
 * target's name contains "Ship".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemContainerUI : BaseStorage, IHasChanged
{
    public GameObject _slotItemUIObject;
    public GameObject _slotUIObject;
    public GameObject _slotsGOItemCont;
    public GameObject _player;
    private SaveObjectHelper _saveObjectHelper;
    public GameObject _shipShopSellButton;
    public Text _goldGainText;
    /// <summary>
    /// Static total for the open container: the sum of worth over all stack units for a ship, and 0
    /// otherwise.
    /// </summary>
    public static int _goldGainAmount;
    public PlayerInventory _playerInv;
    public InputField _itemName;

    void Start()
    {
        // Looked up by name once; HasChanged dereferences this reference.
        _player = GameObject.Find("PlayerMax");
    }

    void OnEnable()
    {
        if(InteractMenuController.instance != null && InteractMenuController.instance.interactingObject != null){
            if(InteractMenuController.instance.interactingObject.name.Contains("Ship")){
                _shipShopSellButton.SetActive(true);
            } else {
                _shipShopSellButton.SetActive(false);
            }
            _saveObjectHelper = InteractMenuController.instance.interactingObject.GetComponent<SaveObjectHelper>();
            // Slots are built only when the parent has none, so the slot count comes from the
            // container that opens after OnDisable removed the previous slots.
            if (_saveObjectHelper != null && _slotsGOItemCont.transform.childCount <= 0)
            {
                for (int i = 0; i < _saveObjectHelper.containerSlots; i++)
                {
                    GameObject slot = Instantiate(_slotUIObject, new Vector3(0, 0, 0), Quaternion.identity);
                    slot.transform.SetParent(_slotsGOItemCont.transform, false);
                    slot.name = "Slot_Container" + i;
                    slot.GetComponent<SlotHandler>()._slotType = "ANY";
                }
            }

            if(InteractMenuController.instance.interactingObject.GetComponent<ItemContainer>() != null
                && !string.IsNullOrEmpty(InteractMenuController.instance.interactingObject.GetComponent<ItemContainer>()._itemContainerUIName)){
                _itemName.text = InteractMenuController.instance.interactingObject.GetComponent<ItemContainer>()._itemContainerUIName;
            }

            stackInventoryItems();
        }
    }

    public void setUIName(InputField inputField){
        InteractMenuController.instance.interactingObject.GetComponent<ItemContainer>().setUIName(inputField.text);
    }

    public void stackInventoryItems()
    { //instantiate objects into their slots and check for duplicates. Do not change order of appearing
        // The old item objects are removed immediately, so addToSlot sees the slots as empty in
        // this same frame and does not stack onto objects that are about to go away.
        cleanupInventoryItems();

        // Each saved ID adds one unit in list order. For example, [wood, wood, stone] creates wood
        // in slot 0, stacks the second wood onto it if that item is below its max, and puts stone
        // in slot 1. IDs missing from allInventoryGameObjects are skipped.
        foreach (var itemInContainerItemID in _saveObjectHelper._itemContainerItems)
        {
            foreach (KeyValuePair<string, GameObject> pair in GameplayResources.allInventoryGameObjects)
            {
                if (pair.Key.Equals(itemInContainerItemID))
                {
                    addToSlot(pair.Value, _slotsGOItemCont, _slotItemUIObject);
                    break;
                }
            }
        }
        showSellCost();
    }

    public void showSellCost()
    {
        // The check is case-sensitive on the target's object name.
        if(InteractMenuController.instance.interactingObject.name.Contains("Ship")) {
            _goldGainText.text = string.Empty + countGoldGain();
        } else {
            _goldGainText.text = string.Empty;
            _goldGainAmount = 0;
        }
    }

    int countGoldGain()
    {
        _goldGainAmount = 0;
        foreach (Transform tf in _slotsGOItemCont.transform)
        {
            if (tf.childCount > 0)
            {
                InventoryItem existingInventoryItem = tf.transform.GetChild(0).gameObject.GetComponent<InventoryItem>();
                if (existingInventoryItem != null)
                {
                    // Worth is added once per stack unit, so a stack of 3 worth 10 adds 30.
                    for (int i = 0; i < existingInventoryItem._itemStack; i++)
                    {
                        _goldGainAmount += existingInventoryItem._goldWorth;
                    }
                }
            }
        }
        return _goldGainAmount;
    }

    /// <summary>
    /// The container whose screen closes is destroyed if it is an emptied pouch. Contents are then saved before the slots are destroyed; in
    /// reverse order nothing would be saved.
    /// </summary>
    private void OnDisable()
    {
        // A pouch is destroyed only when every slot is empty. Destroy is deferred to the end of
        // the frame, so the save call below can still use the helper.
        if (_saveObjectHelper != null
            && _saveObjectHelper.GetComponent<ItemContainer>() != null
            && _saveObjectHelper.GetComponent<ItemContainer>()._isPouch)
        {
            bool destroyPouch = true;
            foreach (Transform tf in _slotsGOItemCont.transform)
            {
                if (tf.childCount > 0)
                {
                    destroyPouch = false;
                }
            }
            if (destroyPouch)
            {
                Destroy(_saveObjectHelper.gameObject);
            }
        }
        addObjectToItemContainer();
        cleanupSlotsItems();
    }

    public void cleanupSlotsItems()
    {
        foreach (Transform tf in _slotsGOItemCont.transform)
        {
            Destroy(tf.gameObject);
        }
    }

    public void cleanupInventoryItems()
    { //destory instantiated inventory items on close;
        foreach (Transform tf in _slotsGOItemCont.transform)
        {
            if (tf.childCount > 0)
            {
                DestroyImmediate(tf.GetChild(0).gameObject);
            }
        }
    }
    public void removeOneObjectFromInventory(GameObject go)
    {
        // The ID is the name part before '&', for example "wood&Slots" becomes "wood". List.Remove
        // drops only its first occurrence.
        _saveObjectHelper._itemContainerItems.Remove(go.name.Split('&')[0]);
    }

    public void addObjectToItemContainer()
    {
        if (_saveObjectHelper != null)
        {
            // The list is rebuilt from scratch, so slot order decides saved order, and a null
            // helper leaves everything untouched.
            _saveObjectHelper._itemContainerItems.Clear();
            foreach (Transform tf in _slotsGOItemCont.transform)
            {
                if (tf.childCount > 0)
                {
                    InventoryItem existingInventoryItem = tf.GetChild(0).GetComponent<InventoryItem>();
                    if (existingInventoryItem != null)
                    {
                        for (int i = 0; i < existingInventoryItem._itemStack; i++)
                        { //Add item as much as there are stacks
                            // A stack of 3 named "stone&X" saves three "stone" entries.
                            _saveObjectHelper._itemContainerItems.Add(tf.GetChild(0).name.Split('&')[0]);
                        }
                    }
                }
            }
        }
    }

    public void HasChanged(GameObject go)
    {
        // A case-insensitive "player" in the name marks an item dragged from the player inventory.
        if (go.name.ToLower().Contains("player"))
        {
            _player.GetComponent<PlayerControllerManager>()._playerInventory.removeObjectFromInventory(go);
            // The item is renamed with the first slot's name so that the part before '&' stays the
            // item ID; this needs at least one slot to exist.
            go.name = go.name.Split('&')[0] + "&" + _slotsGOItemCont.transform.GetChild(0).name;
            addObjectToItemContainer();
            showSellCost();
        }
    }
}
