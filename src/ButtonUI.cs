/*
 * Menu button that sets its label and icon on Start and wires its click to one of two actions,
 * each played with the shared click sound. A buildableObjectName containing "build" opens the
 * build info window; any other value selects the matching slot in the item shop. A locked
 * UnlockableItem on the same object greys the button and routes to the locked info window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonUI : MonoBehaviour
{
    public string buttonName;
    public string buildableObjectName;
    public string purchsableObjectName;

    public Sprite _objectIcon;
    public Image _innerImage;
    public Color _disabledColor;

    public Text _gold;

    public Text _itemName;
    public Text _stack;

    public Button _sellBtn;
    public Image _goldIcon;

    public string _inventoryItemID;

    public Image _itemDescIcon1;
    public Image _itemDescIcon2;
    public Image _itemDescIcon3;

    void Start()
    {

        GetComponentInChildren<Text>().text = buttonName;

        if (_innerImage != null)
        {
            _innerImage.overrideSprite = _objectIcon;
        }

        // The test is case-sensitive and needs a non-null buildableObjectName; "Build" would take
        // the shop branch.
        if (buildableObjectName.Contains("build"))
        {
            GetComponent<Button>().onClick.AddListener(delegate
            {
                FindObjectOfType<UIHelper>().buttonClickSound();
                showInforForObj();
            });
        }
        else
        {
            GetComponent<Button>().onClick.AddListener(delegate
            {
                FindObjectOfType<UIHelper>().buttonClickSound();
                selectSlot();
            });
        }

        // The disabled colour is applied only here; nothing in this class restores it if the item
        // unlocks later.
        if (GetComponent<UnlockableItem>() != null && GetComponent<UnlockableItem>()._isLocked)
        {
            // Set it to disabled color
            GetComponent<Image>().color = _disabledColor;
        }
    }

    public void selectSlot()
    {
        // Passing true lets the search reach an ItemShopController under an inactive shop UI.
        InteractMenuController.instance._itemShopUI.GetComponentInChildren<ItemShopController>(true).selectSlotWithItemName(purchsableObjectName);
    }

    public void showInforForObj()
    {
        if (GetComponent<UnlockableItem>() != null && GetComponent<UnlockableItem>()._isLocked)
        {
            InteractMenuController.instance.showInfoWindowForObjLocked(buildableObjectName);
        }
        else
        {
            InteractMenuController.instance.showInfoWindowForObj(buildableObjectName);
        }
    }


}
