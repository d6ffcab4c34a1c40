/*
 * Inventory slot that accepts the object held in DragHandler.itemBeginDragged, treating its first
 * child as its content. A SEED slot can split one seed off a larger stack. An empty slot otherwise
 * takes the whole item when _slotType is "ANY" or equals the item's ID, and the armour slot also
 * records and applies the armour. A filled slot merges a same-ID stack up to its maximum and keeps
 * the player inventory in step, based on whether the source and slot names contain "player".
 * Successful moves notify IHasChanged handlers up the hierarchy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class SlotHandler : MonoBehaviour, IDropHandler
{ //IDrop is used to make this UI object a "dropping spot" for Items

    /// <summary>
    /// Looked up by name on Start; every player-inventory update in OnDrop goes through it.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// "ANY" accepts any item, "SEED" enables seed splitting, and any other value must equal the
    /// dropped item's _inventoryItemID.
    /// </summary>
    public string _slotType;

    public Color standardParentColor;

    void Start ()
    {
        player = GameObject.Find("PlayerMax");

    }

    /// <summary>
    /// Null when the slot has no children, otherwise the first child, taken as the slot's content.
    /// </summary>
    public GameObject item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }

    #region IDropHandler implementation

    public void OnDrop(PointerEventData eventData)
    {
        // A drop with nothing being dragged does nothing.
        if (DragHandler.itemBeginDragged != null)
        {
            // Only names containing lowercase "seed" on a SEED slot enter here; a single seed
            // falls through to the normal placement below.
            if (DragHandler.itemBeginDragged.name.Contains("seed") && _slotType.Equals("SEED"))
            {
                // If there are more than 1 seed in stack, make a copy
                InventoryItem invItem = DragHandler.itemBeginDragged.GetComponent<InventoryItem>();

                if (invItem != null && invItem._itemStack > 1)
                {
                    // check if the hot bar is empty
                    if (transform.childCount <= 0)
                    {
                        // One seed is taken from the dragged stack and a new stack-1 item is
                        // created under this slot; for example, a stack of 5 leaves 4 where it was
                        // and puts 1 here.
                        invItem._itemStack -= 1;
                        invItem.updateItemStack();

                        GameObject inventoryItemGameObject = player.GetComponent<PlayerControllerManager>()._playerInventory.createNewInventoryItem(transform, DragHandler.itemBeginDragged, null);
                        inventoryItemGameObject.GetComponent<InventoryItem>()._itemStack = 1;

                        // The split-off seed can't be dragged out of this slot afterwards.
                        inventoryItemGameObject.GetComponent<DragHandler>().setInteractable(false);
                        ExecuteEvents.ExecuteHierarchy<IHasChanged>(gameObject, null, (x, y) => x.HasChanged(DragHandler.itemBeginDragged));
                        return;
                    }
                    // A multi-seed stack dropped on an occupied SEED slot is rejected with no
                    // change.
                    return;
                }
            }

            // If slot is empty, set item in slot
            if (!item)
            {
                // Box
                switch (_slotType)
                {
                    // Reparenting moves the dragged object itself, whole stack included, into this
                    // slot.
                    case "ANY":
                        DragHandler.itemBeginDragged.transform.SetParent(transform);
                        ExecuteEvents.ExecuteHierarchy<IHasChanged>(gameObject, null, (x, y) => x.HasChanged(DragHandler.itemBeginDragged));
                        break;

                    default:
                        // Check if the item sits on the right slotType
                        if (DragHandler.itemBeginDragged.GetComponent<InventoryItem>()._inventoryItemID.Equals(_slotType))
                        {
                            DragHandler.itemBeginDragged.transform.SetParent(transform);
                            ExecuteEvents.ExecuteHierarchy<IHasChanged>(gameObject, null, (x, y) => x.HasChanged(DragHandler.itemBeginDragged));
                        }

                        break;
                }

                // The armour slot is recognised by the GameObject's name, not _slotType, and this
                // block runs after the switch, parenting the item here itself.
                if (name.Equals("armo_slot"))
                {
                    // Add it to the game
                    Game.current.character.armourName = (DragHandler.itemBeginDragged).name;

                    // The text before '&' is kept and "&armo_slot" is appended, so "helmet&player"
                    // becomes "helmet&armo_slot"; getInvItem strips the suffix again.
                    DragHandler.itemBeginDragged.name = DragHandler.itemBeginDragged.name.Split('&')[0] + "&armo_slot";

                    // getInvItem also removes the matching object's name from
                    // Game.current.inventoryItems, so equipped armour leaves the saved inventory
                    // list.
                    GameObject.Find("UI").GetComponent<PlayerStats>().changeArmorTo(getInvItem(DragHandler.itemBeginDragged.name));

                    DragHandler.itemBeginDragged.transform.SetParent(transform);
                    ExecuteEvents.ExecuteHierarchy<IHasChanged>(gameObject, null, (x, y) => x.HasChanged(DragHandler.itemBeginDragged));
                }
            }
            else
            {
                // Merging needs an InventoryItem on both the slot content and the dragged object;
                // otherwise the drop is ignored.
                InventoryItem UIslotItem = transform.GetChild(0).gameObject.GetComponent<InventoryItem>();

                if (UIslotItem != null)
                {
                    InventoryItem draggedInventoryUIItem = DragHandler.itemBeginDragged.GetComponent<InventoryItem>();
                    if (draggedInventoryUIItem != null)
                    {
                        // numberToAdd is the smaller of the dragged stack and the free room. With
                        // max 10, 7 in the slot and 5 dragged, the room is 3, so 3 move and 2 stay
                        // on the dragged item.
                        int numberToAdd = 0;
                        if (draggedInventoryUIItem._itemStack > UIslotItem._itemMaxStack - UIslotItem._itemStack)
                        {
                            numberToAdd = UIslotItem._itemMaxStack - UIslotItem._itemStack;
                        }
                        else
                        {
                            numberToAdd = draggedInventoryUIItem._itemStack;
                        }

                        // Check if the items are similar
                        if (draggedInventoryUIItem._inventoryItemID.Equals(UIslotItem._inventoryItemID))
                        {
                            // Add 1 item to the slot
                            UIslotItem._itemStack += numberToAdd;
                            draggedInventoryUIItem._itemStack -= numberToAdd;

                            draggedInventoryUIItem.updateItemStack();
                            UIslotItem.updateItemStack();

                            // When Dragged and from player to player inventory
                            if (DragHandler.itemBeginDragged.name.ToLower().Contains("player") && name.ToLower().Contains("player"))
                            {
                                // destroyDraggable deletes the dragged object only when its stack
                                // reached zero, so a partial merge leaves the remainder in place.
                                destroyDraggable(draggedInventoryUIItem);
                            }
                            else if (DragHandler.itemBeginDragged.name.ToLower().Contains("mp_shop") && name.ToLower().Contains("mp_shop"))
                            {
                                destroyDraggable(draggedInventoryUIItem);
                            }
                            else if (DragHandler.itemBeginDragged.name.ToLower().Contains("slot_container") && name.ToLower().Contains("slot_container"))
                            {
                                destroyDraggable(draggedInventoryUIItem);
                            }
                            else if (!DragHandler.itemBeginDragged.name.ToLower().Contains("player") && name.ToLower().Contains("player"))
                            {
                                // One inventory entry is added per moved unit, keyed by the slot
                                // item's name before '&'.
                                for (int i = 0; i < numberToAdd; i++)
                                {
                                    player.GetComponent<PlayerControllerManager>()._playerInventory.addObjectToInventory(removeAnd(UIslotItem));
                                }
                                destroyDraggable(draggedInventoryUIItem);

                            }
                            else
                            {
                                // Only items that came from the player's slots leave the player's
                                // inventory, not ones moved between shops, boxes or buildings.
                                if (DragHandler.itemBeginDragged.name.ToLower().Contains("player"))
                                {
                                    for (int i = 0; i < numberToAdd; i++)
                                    {
                                        // One removal per moved unit, mirroring the add loop
                                        // above.
                                        player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventoryString(removeAnd(UIslotItem));
                                    }
                                }

                                destroyDraggable(draggedInventoryUIItem);
                            }
                        }
                    }
                }
            }
        }

    }

    #endregion IDropHandler implementation

    /// <summary>
    /// Returns the item's name up to the first '&amp;', or the whole name if there is none;
    /// "axe&amp;player" gives "axe".
    /// </summary>
    string removeAnd(InventoryItem inventoryUIItem)
    {
        string name = inventoryUIItem.name;

        if (name.Contains("&"))
        {
            name = name.Split('&')[0];
        }

        return name;
    }

    void destroyDraggable(InventoryItem invItem)
    {
        // Runs after the merge, so a stack drained to zero leaves no empty item behind.
        if (invItem._itemStack <= 0)
            Destroy(DragHandler.itemBeginDragged.gameObject);
    }

    public void setNotSelected()
    {
        // Needs an Image on this object.
        GetComponent<Image>().color = standardParentColor;
    }

    /// <summary>
    /// Returns the InventoryItem on the GameplayResources entry whose key equals the base name, and
    /// as a side effect removes that object's name from the saved inventory list. Returns null when
    /// no key matches or the match has no InventoryItem.
    /// </summary>
    InventoryItem getInvItem(string inventoryItem)
    {
        string baseName = inventoryItem;
        if (baseName.Contains("&"))
        {
            baseName = baseName.Split('&')[0];
        }

        foreach (KeyValuePair<string, GameObject> entry in GameplayResources.allInventoryGameObjects)
        {
            if (baseName.Equals(entry.Key))
            {
                InventoryItem foundItem = entry.Value.GetComponent<InventoryItem>();
                if (foundItem != null)
                {
                    Game.current.inventoryItems.Remove(entry.Value.name);
                    return foundItem;
                }
            }
        }
        return null;
    }
}
