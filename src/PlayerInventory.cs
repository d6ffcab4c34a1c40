/*
 * Keeps the player's inventory as Game.current.inventoryItems, a flat list with one name per unit,
 * and rebuilds the slot UI from it. stackInventoryItems clears every slot and adds each unit back
 * through addToSlot, while countInvItems recounts the static _slotsTaken after data changes. UI
 * items are named base&tag, and the part before '&' is the name written to and removed from the
 * list. HasChanged handles an item whose slot has changed, and the use, delete and split actions
 * act on the static DragHandler.itemClicked.
 */
using System;
using System.Collections.Generic;
using Gamekit2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInventory : BaseStorage, IHasChanged
{
    /// <summary>
    /// Number of slots the current list fills, recomputed from scratch by countInvItems and shared
    /// by every instance.
    /// </summary>
    public static int _slotsTaken;

    void OnEnable()
    {
        // Slots are rebuilt only once a game is loaded.
        if (Game.current != null)
        {
            stackInventoryItems();
        }
    }

    void OnDisable()
    {
        if (Game.current != null)
        {
        }
    }

    public GameObject _slotItemUIObject;
    public GameObject _slotUIObject;
    public int _inventorySlots;
    public GameObject _slotsGO;
    public GameObject _player;
    public ItemContainerUI _itemUI;
    public GameObject _useSplitContainerUI;
    public GameObject _infoUI;
    public GameObject _useItemButton;
    public ItemContainerUI _itemContainerUI;
    
    List<string> toAdd = new List<string>();

    /// <summary>
    /// Counts units per name. For each name found in allInventoryGameObjects, it adds the slots its
    /// units fill at that item's _itemMaxStack, which is the count divided by the max stack and
    /// rounded up. Names that are not found add nothing.
    /// </summary>
    public void countInvItems()
    {
        _slotsTaken = 0;
        var currentInvItems = new Dictionary<string, int>();

        foreach(var row in Game.current.inventoryItems)
        {
            if (currentInvItems.ContainsKey(row))
            {
                currentInvItems[row] = currentInvItems[row] + 1;
            }
            else
            {
                currentInvItems.Add(row, 1);
            }
        }
        
        foreach (var item in currentInvItems)
        {
            foreach(var dbResult in GameplayResources.allInventoryGameObjects)
            {
                if (dbResult.Key.Equals(item.Key))
                {
                    var invItem = dbResult.Value.GetComponent<InventoryItem>();
                    // Integer division gives the number of full stacks: 7 items with max stack 5
                    // gives 1.
                    var fullStacks = item.Value / invItem._itemMaxStack;
                    // Fewer units than one full stack still take a slot: 3 units with a max stack
                    // of 5 give 0 full stacks and one slot.
                    if (fullStacks == 0)
                    {
                        _slotsTaken += fullStacks + 1;
                    }
                    else
                    {
                        var itemsInFullStacks = fullStacks * invItem._itemMaxStack;
                        var leftover = item.Value - itemsInFullStacks;

                        // 10 units at a max of 5 fill exactly 2 slots, while 7 give 1 full stack
                        // plus 2 left over, which is also 2 slots.
                        if (leftover == 0)
                        {
                            _slotsTaken += fullStacks;
                        }
                        else
                        {
                            _slotsTaken += fullStacks + 1;       
                        }
                    }
                    
                    break;
                }
            }
        }
    }
    
    public FoodWaterSystem _foodWaterSystem;
    public AudioClip _food;
    public AudioClip _drink;
    public AudioClip _herb;
    
    /// <summary>
    /// Listeners are cleared first, so the button acts only on the item passed in last and not on
    /// every item selected before.
    /// </summary>
    public void setupUseButton(InventoryItem inventoryItem)
    {
        _useItemButton.SetActive(true);
        _useItemButton.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        _useItemButton.GetComponentInChildren<Button>().onClick.AddListener(delegate
        {
            FindObjectOfType<UIHelper>().buttonClickSound();
            useItem(inventoryItem);
        });  
    }

    /// <summary>
    /// Each case only acts below 100, so using an item at a full stat consumes nothing. One unit
    /// leaves the data list and the UI stack.
    /// </summary>
    void useItem(InventoryItem inventoryItem)
    {
        switch (inventoryItem._typeOfItem)
        {
            case "FOOD":
                if (Game.current.character.characterFood < 100)
                {
                    // calcualteDiff keeps the stat at most 100, so food at 97 gains 3, not 5.
                    Game.current.character.characterFood += calcualteDiff(Game.current.character.characterFood, 5);
                    _foodWaterSystem.updateUI();
                    
                    // The data list loses one unit by the item's base name, while the visible
                    // stack that shrinks is the one on DragHandler.itemClicked.
                    removeOneObjectFromInventory(inventoryItem.gameObject);

                    SlotHandler[] slotItems = FindObjectsOfType<SlotHandler>();

                    // A stack above one drops by one; the last unit destroys the UI object and
                    // clears the selection of every slot.
                    if (DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack > 1)
                    {
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack -= 1;
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>().updateItemStack();
                    }
                    else
                    {
                        Destroy(DragHandler.itemClicked.gameObject);

                        deselectItem();
                    }
                    AudioSource playerSoundEffect = GameObject.FindGameObjectWithTag("MainAudio").GetComponent<AudioSource>();
                    playerSoundEffect.PlayOneShot(_food, 1f);
                }
                break;
            case "WATER":
                if (Game.current.character.characterWater < 100)
                {
                    Game.current.character.characterWater += calcualteDiff(Game.current.character.characterWater, 5);
                    _foodWaterSystem.updateUI();
                    removeOneObjectFromInventory(inventoryItem.gameObject);
                    
                    if (DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack > 1)
                    {
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack -= 1;
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>().updateItemStack();
                    }
                    else
                    {
                        Destroy(DragHandler.itemClicked.gameObject);

                        deselectItem();
                    }
                    AudioSource playerSoundEffect = GameObject.FindGameObjectWithTag("MainAudio").GetComponent<AudioSource>();
                    playerSoundEffect.PlayOneShot(_drink, 1f);
                }
                break;
            case "HEALINGPLANT":
                if (Game.current.character.characterHP < 100)
                {
                    // Healing plants give 10 HP instead of 5, under the same cap of 100.
                    Game.current.character.characterHP += calcualteDiff(Game.current.character.characterHP, 10);
                    removeOneObjectFromInventory(inventoryItem.gameObject);
                    
                    if (DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack > 1)
                    {
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>()._itemStack -= 1;
                        DragHandler.itemClicked.gameObject.GetComponent<InventoryItem>().updateItemStack();
                    }
                    else
                    {
                        Destroy(DragHandler.itemClicked.gameObject);

                        deselectItem();
                    }
                    AudioSource playerSoundEffect = GameObject.FindGameObjectWithTag("MainAudio").GetComponent<AudioSource>();
                    playerSoundEffect.PlayOneShot(_herb, 1f);
                }
                break;
        }
    }

    void deselectItem()
    {
        foreach (var aSlot in FindObjectsOfType<SlotHandler>())
        {
            aSlot.setNotSelected();
        }
    }

    /// <summary>
    /// Returns how much of with fits up to 100. A value already above 100 gives a negative amount:
    /// from 105 with 5 it returns -5, which brings the total back to 100.
    /// </summary>
    int calcualteDiff(int from, int with)
    {
        int amountToAdd = with;
        var newTotal = from + with;
        if (newTotal > 100)
        {
            amountToAdd = 100 - from;
        }

        return amountToAdd;
    }

    public void sellItemsShip()
    {
        InteractMenuController.instance.interactingObject.GetComponent<ShipShopController>().takeOffToSpace();
        InteractMenuController.instance.closeUI();
    }

    void Start()
    {
        _player = GameObject.Find("PlayerMax");

        // Cleanup when is added with load of a game 
        if (_slotsGO.transform.childCount > 0)
        {
            // DestroyImmediate, so old slots are gone before new ones are counted and added in the
            // same frame; always the first child, as the children shift down.
            while (_slotsGO.transform.childCount > 0)
            {
                DestroyImmediate(_slotsGO.transform.GetChild(0).gameObject);
            }
        }

        // Fresh slots are named with their index and the player tag, as in Slot_0player, and
        // accept any item type.
        for (int i = 0; i < _inventorySlots; i++)
        {
            var slot = Instantiate(_slotUIObject, new Vector3(0, 0, 0), Quaternion.identity);
            slot.transform.SetParent(_slotsGO.transform, false);
            slot.name = "Slot_" + i + "player";
            slot.GetComponent<SlotHandler>()._slotType = "ANY";
        }

        // Items are laid into the slots only after all slots exist.
        stackInventoryItems();
    }
    
    public void stackOnClick()
    {
        stackInventoryItems();
        
        foreach (var aSlot in FindObjectsOfType<SlotHandler>())
        {
            aSlot.setNotSelected();
        }
    }

    /// <summary>
    /// Reads the slot UI back into a list shaped like Game.current.inventoryItems, with one base
    /// name per unit, so a stack of 4 gives 4 entries.
    /// </summary>
    List<string> getCurrentInvItems()
    {
        var items = new List<string>();
        
        char delimiterItem = '&';
        foreach (Transform child in _slotsGO.transform)
        {
            if (child.childCount > 0 && child.GetChild(0) != null)
            {
                var name = child.GetChild(0).name;
                var nameArr = name.Split(delimiterItem);
                if (child.GetChild(0).GetComponent<InventoryItem>() != null)
                {
                    for (int i = 0; i < child.GetChild(0).GetComponent<InventoryItem>()._itemStack; i++)
                    {
                        items.Add(nameArr[0]);
                    }
                }
            }
        }

        return items;
    }

    /// <summary>
    /// The UI is rebuilt from the data list one unit per addToSlot call, so a name listed five
    /// times is passed five times. Names missing from allInventoryGameObjects are skipped.
    /// </summary>
    public void stackInventoryItems()
    {
        cleanupInventoryItems();
        foreach (var invItem in Game.current.inventoryItems)
        {
            foreach (var dbResult in GameplayResources.allInventoryGameObjects)
            {
                if (dbResult.Key.Equals(invItem))
                {
                    addToSlot(dbResult.Value, _slotsGO, _slotItemUIObject);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// DestroyImmediate empties the slots within this call, so addToSlot in stackInventoryItems
    /// finds them empty; Destroy would leave the objects until the end of the frame. Only the first
    /// child of each slot is removed.
    /// </summary>
    public void cleanupInventoryItems()
    {
        foreach (Transform child in _slotsGO.transform)
        {
            if (child.childCount > 0)
            {
                DestroyImmediate(child.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Adds one unit by name without rebuilding the UI or recounting slots.
    /// </summary>
    public void addObjectToInventory(string go)
    {
        Game.current.inventoryItems.Add(go);
    }

    /// <summary>
    /// Adds go.times units under the prefab name of the first item whose _inventoryItemID equals
    /// go.itemID. An unknown ID adds nothing, but the UI is still rebuilt.
    /// </summary>
    public void addObjectToInventory(ShopItem go)
    {
        foreach (var item in GameplayResources.allInventoryGameObjects)
        {
            if (item.Value.GetComponent<InventoryItem>() != null && item.Value.GetComponent<InventoryItem>()._inventoryItemID.Equals(go.itemID))
            {
                var invItem = item.Value.GetComponent<InventoryItem>();
                if (invItem != null)
                {
                    for (int i = 0; i < go.times; i++)
                    {
                        Game.current.inventoryItems.Add(item.Value.name);
                    }
                }

                break;
            }
        }
        
        stackInventoryItems();
    }

    /// <summary>
    /// The (Clone) suffix is dropped before the split, so a clone named X&amp;Intake(Clone) with a
    /// stack of 3 adds three X entries; the slot count is recomputed, but the UI is not rebuilt.
    /// </summary>
    public void addObjectToInventory(GameObject go)
    {       
        var name = go.name;
        if (go.name.Contains("(Clone)"))
        {
            name = go.name.Replace("(Clone)", string.Empty);
        }
        char delimiterItem = '&';
        var nameArr = name.Split(delimiterItem);
        var invItem = go.GetComponent<InventoryItem>();
        if (invItem != null)
        {
            for (int i = 0; i < invItem._itemStack; i++)
            {
                Game.current.inventoryItems.Add(nameArr[0]);   
            }
        }
        countInvItems();
    }

    /// <summary>
    /// Removes one entry per unit of the object's stack, each time the first equal name; a name
    /// that is already absent leaves the list unchanged.
    /// </summary>
    public void removeObjectFromInventory(GameObject go)
    {        
        var invItem = go.GetComponent<InventoryItem>();
        if (invItem != null)
        {
            for (int i = 0; i < invItem._itemStack; i++)
            {
                char delimiterItem = '&';
                var nameArr = go.name.Split(delimiterItem);
                Game.current.inventoryItems.Remove(nameArr[0]);
            }
        }

        countInvItems();
    }

    public void removeOneObjectFromInventoryString(string goName)
    {
        Game.current.inventoryItems.Remove(goName);
        countInvItems();
    }
    
    /// <summary>
    /// Removes a single unit by base name; useItem and removeForItemCount call it once per unit.
    /// </summary>
    public void removeOneObjectFromInventory(GameObject go)
    {
         char delimiterItem = '&';
        var nameArr = go.name.Split(delimiterItem);
        Game.current.inventoryItems.Remove(nameArr[0]);
        countInvItems();
    }

    /// <summary>
    /// Reads the tag in go's name before renaming it. A name without the player tag adds the item's
    /// units to the data list, and one from the armor slot also resets the armor. Intake and
    /// Outtake names remove the item from the interacting building. The rename to base&amp;player
    /// comes after these checks, so a later call with the same item skips the add.
    /// </summary>
    public void HasChanged(GameObject go)
    {
        if (!go.name.ToLower().Contains("player"))
        {
            if (go.name.ToLower().Contains("armo_slot"))
            {
                GameObject ui = GameObject.Find("UI");
                ui.GetComponent<PlayerStats>().changeArmorToNormal();
            }

            addObjectToInventory(go);
        }

        if (go.name.ToLower().Contains("slot_container"))
        {
            _itemUI.addObjectToItemContainer();
        }

        // Items taken from a building's input or output slots are removed from that building,
        // while the name still tells which slot they came from.
        if (go.name.Contains("Intake"))
        {
            InteractMenuController.instance.interactingObject.GetComponent<ProducableBuilding>().removeItem(go);
        }
        if (go.name.Contains("Outtake"))
        {
            InteractMenuController.instance.interactingObject.GetComponent<ProducableBuilding>().removeItem(go);
        }

        char delimiterItemFirst = '&';
        var nameArrFirst = go.name.Split(delimiterItemFirst);

        go.name = nameArrFirst[0] + "&player";

        // The sell cost is refreshed only while the interacting object is a ship shop.
        if (InteractMenuController.instance.interactingObject != null && InteractMenuController.instance.interactingObject.
                         GetComponent<ShipShopController>() != null)
        {
            _itemContainerUI.showSellCost();
        }
        
        countInvItems();
    }

    public void openInfoUI()
    {
        if (DragHandler.itemClicked != null)
        {
            _infoUI.SetActive(true);
            var slotItem = DragHandler.itemClicked.GetComponent<InventoryItem>();
            _infoUI.GetComponent<InventoryInfoWindow>().setItems(
                slotItem._inventroyUI, 
                DragHandler.itemClicked.GetComponent<TranslationItem>().translationValue,
                slotItem._inventoryDescription);
        }
    }
    
    /// <summary>
    /// Delete Item from inventory
    /// </summary>
    public void deleteSelectedItem()
    {
        // For each selected DragHandler, removeForItemCount runs on DragHandler.itemClicked, the
        // handler is deselected, and the clicked object is destroyed if one is set.
        foreach (var aDrag in FindObjectsOfType<DragHandler>())
        {
            // Check if any of the items is selected
            if (aDrag.itemSelected)
            {
                removeForItemCount(aDrag);
                // Deselect item
                aDrag.setNotSelected();

                if (DragHandler.itemClicked != null)
                {
                    Destroy(DragHandler.itemClicked);
                }
            }
        }
        
        foreach (var aSlot in FindObjectsOfType<SlotHandler>())
        {
            aSlot.setNotSelected();
        }
        
        countInvItems();
    }

    /// <summary>
    /// Loops once per unit; each pass removes one unit from the player list, or from the
    /// container, chosen by the "player" name tag.
    /// </summary>
    public void removeForItemCount(DragHandler dragHandler)
    {
        var inventoryItem = DragHandler.itemClicked.GetComponent<InventoryItem>();
        if (inventoryItem != null)
        {
            // The loop runs _itemStack times, and each pass removes one unit by the clicked
            // object's base name, so a stack of 3 removes 3 units.
            for (int i = 0; i < inventoryItem._itemStack; i++)
            {
                if (DragHandler.itemClicked.name.ToLower().Contains("player"))
                {
                    removeOneObjectFromInventory(DragHandler.itemClicked);
                }
                else
                {
                    _itemUI.removeOneObjectFromInventory(DragHandler.itemClicked);
                }
            }
        }
    }

    /// <summary>
    /// Moves half of the clicked stack into the first empty slot. The new item gets the half
    /// rounded down and the original keeps the rest, so 5 splits into 2 and 3. A stack of 1 or no
    /// empty slot changes nothing, and the data list is untouched because the unit count stays the
    /// same.
    /// </summary>
    public void splitItem()
    {
        if (DragHandler.itemClicked != null)
        {
            var slotItem = DragHandler.itemClicked.GetComponent<InventoryItem>();
            foreach (Transform child in _slotsGO.transform)
            {
                if (child.childCount <= 0 && slotItem._itemStack > 1)
                {
                    var clonedItem = createNewInventoryItem(child, DragHandler.itemClicked, _slotItemUIObject);
                 
                    clonedItem.GetComponent<InventoryItem>()._itemStack = slotItem._itemStack / 2;
                    slotItem._itemStack -= (slotItem._itemStack / 2);
                    
                    clonedItem.GetComponent<InventoryItem>().updateItemStack();
                    slotItem.updateItemStack();

                    break;
                }
            }   
        }
    }
}
