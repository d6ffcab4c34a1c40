/*
 * Runs a shop panel where the player fills a basket with items and pays gold to receive them in a
 * crate. Start fills the shop with one button per priced item, cheapest first.
 * selectSlotWithItemName takes a name from a button, and populateList either raises the stack of a
 * matching basket row or makes a new row through createNewGo. Each basket unit is kept twice, as
 * an ID in _itemList and as a row under itemList, while _itemsCostValue holds the running total
 * and _totalYSize the scroll height. buyItemsInList charges the total, spawns a crate from the
 * interacting ShopObject, fills it by ID and empties the basket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gamekit2D;
using UnityEngine;
using UnityEngine.UI;

public class ItemShopController : MonoBehaviour
{
    /// <summary>
    /// One entry per basket unit, holding the item's _inventoryItemID; a row with a stack of three
    /// adds three equal entries.
    /// </summary>
    List<string> _itemList = new List<string>();
    public GameObject buttonObject;
    public GameObject listItemObject;
    public GameObject itemList;
    public Text _itemsCost;
    public Text _playerGold;
    public Text _playerMoney;
    /// <summary>
    /// Running gold total of the basket; it rises in populateList and createNewGo, falls in
    /// removeItem and is zeroed only after a purchase.
    /// </summary>
    private int _itemsCostValue;
    public PlayerInventory _playerInv;

    public List<GameObject> _shopItems = new List<GameObject>();

    void OnEnable()
    {
        // The content height restarts at zero on each opening, while the label shows the basket
        // total kept from earlier.
        _totalYSize = 0;
        _itemsCost.text = string.Empty + _itemsCostValue;
    }

    void Update()
    {
        // The labels follow the live gold and money values every frame while the panel is shown.
        if (gameObject.activeInHierarchy)
        {
            _playerGold.text = string.Empty + Game.current.playerGold;
            _playerMoney.text = string.Empty + Game.current.spaceMoney;
        }
    }

    /// <summary>
    /// Set after a purchase and cleared once the shop's spawned crate reference becomes null; while
    /// it is set, buyItemsInList refuses to buy.
    /// </summary>
    private bool _crateSpawned;
    public GameObject _listContent;
    /// <summary>
    /// Content height in steps of 50 per basket row; createNewGo adds 50 and removeItem takes 50
    /// away.
    /// </summary>
    public float _totalYSize;

    void Start()
    {
        // Only items with an InventoryItem priced above zero are kept, so prices 30, 0 and 10 give
        // buttons for 10 then 30, and the free item gets none.
        List<GameObject> sortedItems = new List<GameObject>();

        foreach (var itemToAdd in _shopItems)
        {
            if (itemToAdd.GetComponent<InventoryItem>() != null &&
                itemToAdd.GetComponent<InventoryItem>()._goldBuy > 0)
            {
                sortedItems.Add(itemToAdd);
            }
        }
        
        // OrderBy sorts ascending by _goldBuy and keeps the list order for equal prices.
        foreach (var item in sortedItems.OrderBy(i => i.GetComponent<InventoryItem>()._goldBuy))
        {
            if (item.GetComponent<InventoryItem>() != null &&
                item.GetComponent<InventoryItem>()._goldBuy > 0)
            {
                // The button is made before the TranslationItem check, so an item without a
                // TranslationItem still gets a button, with none of the fields below set.
                var shopItem = Instantiate(buttonObject, transform.position, Quaternion.identity);
                shopItem.transform.SetParent(transform, false);

                if (item != null)
                {
                    if (item.GetComponent<TranslationItem>() != null)
                    {
                        var transItem = item.GetComponent<TranslationItem>();
                        transItem.tryTranslate();
                        shopItem.GetComponent<ButtonUI>().buttonName = transItem.translationValue;
                        
                        // The shop item's GameObject name is stored on the button, and
                        // selectSlotWithItemName compares GameObject names in the same way.
                        shopItem.GetComponent<ButtonUI>().purchsableObjectName = item.name;

                        var invItem = item.GetComponent<InventoryItem>();
                        if (invItem != null)
                        {
                            shopItem.GetComponent<ButtonUI>()._gold.text = string.Empty + invItem._goldBuy;
                            shopItem.GetComponent<ButtonUI>()._objectIcon = invItem._inventroyUI;
                            
                            // Each of the three type icons is switched on only when its sprite is
                            // set, so unused icons stay as the prefab has them.
                            if (invItem._typeOfItemIcon != null)
                            {
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon1.gameObject.SetActive(true);
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon1.overrideSprite = invItem._typeOfItemIcon;
                            }
                            if (invItem._typeOfItemIcon2 != null)
                            {
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon2.gameObject.SetActive(true);
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon2.overrideSprite = invItem._typeOfItemIcon2;
                            }
                            if (invItem._typeOfItemIcon3 != null)
                            {
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon3.gameObject.SetActive(true);
                                shopItem.GetComponent<ButtonUI>()._itemDescIcon3.overrideSprite = invItem._typeOfItemIcon3;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts one unit into the basket by scanning the rows under itemList. The first row that has
    /// children, the same ID and a stack below the item's _itemMaxStack takes the unit. A child
    /// with no children of its own stops the scan, and a new row is made for the unit. If no row
    /// fits, a new row is appended.
    /// </summary>
    void populateList(InventoryItem invItem)
    {
        bool foundSlot = false;
        //add elements to array so we can track them
        foreach (Transform child in itemList.transform)
        {
            if (child.childCount > 0)
            {
                var handler = child.transform.gameObject.GetComponent<InventoryItem>();
                if (handler != null && invItem != null)
                {
                    // A full row is skipped, so with a max stack of 5 a sixth unit of the same
                    // item goes on to a later row or a new one.
                    if (handler._itemStack < invItem._itemMaxStack)
                    {
                        if (invItem._inventoryItemID.Equals(handler._inventoryItemID))
                        {
                            // The stack, the row price and the basket total all grow by one unit
                            // here. The row's price text holds the sum for its units, so a row at
                            // 30 for two units of 15 reads 45 afterwards.
                            handler._itemStack++;
                            handler.updateItemStack();
                            handler.GetComponent<ButtonUI>()._innerImage.overrideSprite = invItem._inventroyUI;

                            // This handles no clones
                            var cost = int.Parse(handler.GetComponent<ButtonUI>()._gold.text) + invItem._goldBuy;
                            handler.GetComponent<ButtonUI>()._gold.text = string.Empty + cost;

                            _itemsCostValue += invItem._goldBuy;
                            _itemsCost.text = string.Empty + _itemsCostValue;

                            // The ID is recorded once per unit, matching the per-unit removal that
                            // removeItem later does.
                            _itemList.Add(invItem._inventoryItemID);
                            foundSlot = true; //we finish the loop
                            break;
                        }
                    }
                }
            }
            else
            {
                // A child without children of its own ends the scan, and the unit gets a fresh
                // row.
                _itemList.Add(invItem._inventoryItemID);
                createNewGo(invItem);
                foundSlot = true;
                break;
            }
        }

        // Reached when every row was full or held another item, or when itemList had no children
        // at all.
        if (!foundSlot)
        {
            _itemList.Add(invItem._inventoryItemID);
            createNewGo(invItem);
        }
    }

    /// <summary>
    /// Builds one basket row for a single unit. It sets the label, icon, stack text 1 and price,
    /// adds the price to the basket total and grows the content by 50. It wires the row's sell
    /// button to removeItem and gives the row its own InventoryItem with the ID, worth, usable flag
    /// and a stack of 1.
    /// </summary>
    void createNewGo(InventoryItem invItem)
    {
        var item = Instantiate(listItemObject, transform.position, Quaternion.identity);
        item.transform.SetParent(itemList.transform, false);

        // We take into account clon always because we reference to actual object in db.
        item.GetComponent<ButtonUI>().buttonName =
            invItem.GetComponent<TranslationItem>().translationValue;

        item.GetComponent<ButtonUI>()._objectIcon = invItem._inventroyUI;
        item.GetComponent<ButtonUI>()._stack.text = string.Empty + 1;
        _itemsCostValue += invItem._goldBuy;
        _itemsCost.text = string.Empty + _itemsCostValue;
        item.GetComponent<ButtonUI>()._gold.text = string.Empty + invItem._goldBuy;

        item.AddComponent<InventoryItem>();

        var invComponent = item.GetComponent<InventoryItem>();
        invComponent = invItem;

        // Each row adds 50 to the content height while the width is kept, so three rows give a
        // height of 150.
        _totalYSize += 50f;
        _listContent.GetComponent<RectTransform>().sizeDelta = 
            new Vector2(_listContent.GetComponent<RectTransform>().sizeDelta.x, _totalYSize);

        // The listener captures this row, so its sell button removes exactly this row from the
        // basket.
        item.GetComponent<ButtonUI>()._sellBtn.onClick.AddListener(delegate
        {
            FindObjectOfType<UIHelper>().buttonClickSound();
            removeItem(item);
        }); 

        if (invComponent != null)
        {
            item.GetComponent<InventoryItem>()._inventoryItemID = invComponent._inventoryItemID;
            item.GetComponent<InventoryItem>()._goldWorth =  invComponent._goldWorth;
            item.GetComponent<InventoryItem>()._usableItem =  invComponent._usableItem;
            item.GetComponent<InventoryItem>()._itemStack = 1;
            // The ButtonUI keeps the ID as well, because removeItem reads it from there to take
            // entries out of _itemList.
            item.GetComponent<ButtonUI>()._inventoryItemID = invComponent._inventoryItemID;
        }
        
        
    }

    /// <summary>
    /// Takes a whole row out of the basket. The row's price text, which already sums all its units,
    /// is subtracted from the total. Its ID then leaves _itemList once per unit in the stack text,
    /// each Remove dropping the first equal entry.
    /// </summary>
    private void removeItem(GameObject item)
    {
        _itemsCostValue -= int.Parse(item.GetComponent<ButtonUI>()._gold.text);
        _itemsCost.text = string.Empty + _itemsCostValue;

        for (int i = 0; i < int.Parse(item.GetComponent<ButtonUI>()._stack.text); i++)
        {
            _itemList.Remove(item.GetComponent<ButtonUI>()._inventoryItemID);
        }

        // The list height loses the row's 50 again.
        _totalYSize -= 50f;
        _listContent.GetComponent<RectTransform>().sizeDelta =
            new Vector2(_listContent.GetComponent<RectTransform>().sizeDelta.x, _totalYSize);
        Destroy(item);
    }

    /// <summary>
    /// Takes the first shop item whose GameObject name equals the given name and adds one unit of
    /// it; a name with no match changes nothing.
    /// </summary>
    public void selectSlotWithItemName(string item)
    {
        foreach (var aItem in _shopItems)
        {
            if (aItem.name.Equals(item))
            {
                var invItem = aItem.GetComponent<InventoryItem>();
                populateList(invItem);
                break;
            }
        }
    }
    
    /// <summary>
    /// Buy items in ulItemList
    /// </summary>
    public void buyItemsInList()
    {
        // A purchase is refused while the shop's last crate still exists and is active, so items
        // are not put into a crate the player has not emptied. An empty basket buys nothing.
        if (_itemList.Count == 0)
        {
            return;
        }
        
        // Check if crate is destroyed
        if (InteractMenuController.instance.interactingObject.GetComponent<ShopObject>()._spawnedCrate == null)
        {
            // A crate reference that is gone lets the next purchase through, even if the flag was
            // left set.
            _crateSpawned = false;
        }
        
        // Check if there is a crate sapwned already
        if (_crateSpawned)
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("empty.current.crate"));
            return;
        }
        
        if (InteractMenuController.instance.interactingObject.GetComponent<ShopObject>()._spawnedCrate != null && 
            InteractMenuController.instance.interactingObject.GetComponent<ShopObject>()._spawnedCrate.activeInHierarchy)
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("empty.current.crate"));
            return;
        }
        
        // Check if items are enought for max number of slots
        if (12 >= itemList.transform.childCount)
        {   
            // When gold falls short, only a notice is shown, and the basket, its total and its
            // rows are left unchanged.
            if (Game.current.playerGold >= _itemsCostValue)
            {
                // Remove gold
                Game.current.playerGold -= _itemsCostValue;
                _itemsCostValue = 0;
                _itemsCost.text = string.Empty + 0;
                _crateSpawned = true;
                
                // Spawn crate
                InteractMenuController.instance.interactingObject.GetComponent<ShopObject>().spawnCrateWithLoot();

                // Populate every item
                foreach (var item in _itemList)
                {
                    foreach (var dbResult in GameplayResources.allInventoryGameObjects)
                    {
                        var invItem = dbResult.Value.GetComponent<InventoryItem>();
                        if (invItem != null && item.Equals(invItem._inventoryItemID))
                        {
                            InteractMenuController.instance.interactingObject.GetComponent<ShopObject>()._spawnedCrate.GetComponent<SaveObjectHelper>()._itemContainerItems.Add(dbResult.Value.name);
                            break;
                        }
                    }
                }

                // Both records of the basket are emptied together: the ID list, the rows under
                // itemList and the content height.
                _itemList.Clear();

                foreach (Transform child in itemList.transform)
                {
                    Destroy(child.gameObject);
                }
                _totalYSize = 0;
                
                InteractMenuController.instance.interactingObject.GetComponent<ShopObject>().disableCrate();
                InteractMenuController.instance.closeUI();
            }
            else 
            {
                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("not.enought.gold"));
            }
        }
        else
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("no.space.in.inventory"));
        }
    }
}
