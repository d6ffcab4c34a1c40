using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The item object in a slot: it can be dragged to another slot (SlotHandler.OnDrop moves it) and
/// clicked to select it for use, split, delete or info.
/// </summary>
public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public static GameObject itemBeginDragged;
    public static GameObject itemClicked;

    public bool itemSelected;
    public Image _itemDescIcon;
    public Color _selectedColor = new Color(1f, 0.8f, 0.2f, 1f);

    private bool interactable = true;
    private Transform startParent;
    private Vector3 startPosition;

    public void setInteractable(bool value)
    {
        interactable = value;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!interactable)
            return;

        itemBeginDragged = gameObject;
        startParent = transform.parent;
        startPosition = transform.position;
        // Lifted out of its slot so the slot reads as empty while the item is dragged.
        transform.SetParent(transform.root);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (itemBeginDragged == gameObject)
            transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (itemBeginDragged != gameObject)
            return;

        itemBeginDragged = null;
        // No slot took it: back to where it came from.
        if (transform.parent == transform.root)
        {
            transform.SetParent(startParent);
            transform.position = startPosition;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (itemClicked != null && itemClicked != gameObject)
            itemClicked.GetComponent<DragHandler>().setNotSelected();

        itemClicked = gameObject;
        itemSelected = true;
        transform.parent.GetComponent<Image>().color = _selectedColor;

        // Only food, water and healing plants in the player's own slots can be used; the use
        // button is hidden for the rest.
        PlayerInventory playerInventory = GameObject.Find("PlayerMax").GetComponent<PlayerControllerManager>()._playerInventory;
        InventoryItem inventoryItem = GetComponent<InventoryItem>();
        if (transform.parent.parent == playerInventory._slotsGO.transform
            && (inventoryItem._typeOfItem == "FOOD" || inventoryItem._typeOfItem == "WATER" || inventoryItem._typeOfItem == "HEALINGPLANT"))
            playerInventory.setupUseButton(inventoryItem);
        else
            playerInventory._useItemButton.SetActive(false);
    }

    public void setNotSelected()
    {
        itemSelected = false;
        transform.parent.GetComponent<SlotHandler>().setNotSelected();
    }
}
