/*
 * Acts as the central switch for the in-game panels, reached through the static instance set in
 * Awake. Each show method hides the movement controls, records the object being interacted with
 * and opens a set of panels; closeUI reverses this and brings movement back. Most show methods go
 * through showPlayerInventoryUI, which calls openInventoryUI, which calls closeAccessUI first, so
 * every secondary panel is hidden before the caller switches on the ones it wants. The order of
 * calls inside each show method therefore decides what ends up visible. _currentBuildableObject
 * holds the key that CraftableBuildableInfoUI's build button later uses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractMenuController : MonoBehaviour
{
    /// <summary>
    /// Set by the last component to run Awake; it is null if read before any Awake.
    /// </summary>
    public static InteractMenuController instance { get; private set; }
    public GameObject
     playerInventoryUI,
                       _movementUI,
                       plantsInventoryUI,
                       shopUI,
                       interactingObject,
                       _shipShopMenu, _producableBuildingUI, _itemShopUI, _optionsUI,
                   _tasksPanelUI, _multiplayerShopUI, craftingUI, inventoryUI, playerStatsUI, craftableObjectUI,
                       _deleteItemButton,
                       _dialogPrefab, _shipShopInfo;

    public FirebaseAuth _firebaseAuth;

    /// <summary>
    /// Key of the buildable last opened in the info window, read by
    /// CraftableBuildableInfoUI.buildObject.
    /// </summary>
    public string _currentBuildableObject;

    private void Awake()
    {
        instance = this;
    }

    private void closeMovementUI() {
        _movementUI.SetActive(false);
    }

    public void showInteractMenuPlantContainer(GameObject interactableObject) {
        closeMovementUI();
        _deleteItemButton.SetActive(true);
        interactingObject = interactableObject;
        // Called after the delete button is enabled, and showPlayerInventoryUI ends by hiding that
        // button again.
        showPlayerInventoryUI();
    }

    /// <summary>
    /// Skips showPlayerInventoryUI, so panels already open stay as they are.
    /// </summary>
    public void showInteractMenuShop(GameObject interactableObject)
    {
        closeMovementUI();
        interactingObject = interactableObject;
        _deleteItemButton.SetActive(true);
        _itemShopUI.SetActive(true);
    }

    public void showMultiplayerShop(GameObject interactableObject)
    {
        closeMovementUI();
        // Opened first, so the lines after it override what openInventoryUI enabled, e.g. hiding
        // the stats panel again.
        showPlayerInventoryUI();
        interactingObject = interactableObject;
        playerStatsUI.SetActive(false);
        _deleteItemButton.SetActive(false);
        _multiplayerShopUI.SetActive(true);        
    }

    public void showBasicInventoryUI(GameObject interactableObject) {
        closeMovementUI();
        interactingObject = interactableObject;
        showPlayerInventoryUI();
        _deleteItemButton.SetActive(true);
    }

    public void showInteractTaskPanel(GameObject interactableObject)
    {
        closeMovementUI();
        interactingObject = interactableObject;
        showPlayerInventoryUI();
        _deleteItemButton.SetActive(true);
        _tasksPanelUI.SetActive(true);
        playerStatsUI.SetActive(false);
    }

    public void showInteractMenuProducableBuildingInfo(GameObject interactableObject)
    {
        closeMovementUI();
        interactingObject = interactableObject;
        showPlayerInventoryUI();
        _producableBuildingUI.SetActive(true);
        playerStatsUI.SetActive(false);
        _deleteItemButton.SetActive(true);
        // Inventory and stats are hidden after showPlayerInventoryUI opened them, leaving the
        // building panel in front.
        inventoryUI.SetActive(false);
        playerStatsUI.SetActive(false);
    }
    public void showInteractMenuShipShop(GameObject interactableObject)
    {
        closeMovementUI();
        interactingObject = interactableObject;
        showPlayerInventoryUI();
        _shipShopMenu.SetActive(true);
        inventoryUI.SetActive(true);
        playerStatsUI.SetActive(false);
        _deleteItemButton.SetActive(true);
    }

    public void showInteractMenuShipShopInfo(GameObject interactableObject)
    {
        closeMovementUI();
        interactingObject = interactableObject;
        showPlayerInventoryUI();
        _shipShopInfo.SetActive(true);
        inventoryUI.SetActive(true);
        playerStatsUI.SetActive(false);
        _deleteItemButton.SetActive(true);
    }

    public void showPlayerInventoryUI() {
        // In the Tutorial scene an active object tagged TutScreen is hidden once the inventory
        // opens; FindGameObjectWithTag only returns active objects.
        if (SceneManager.GetActiveScene().name.Equals("Tutorial") && GameObject.FindGameObjectWithTag("TutScreen") != null) {
            GameObject.FindGameObjectWithTag("TutScreen").SetActive(false);
        }
        closeMovementUI();
        playerInventoryUI.SetActive(true);
        openInventoryUI();

        // Callers that want the delete button enable it after this call.
        _deleteItemButton.SetActive(false);
    }

    public void showInfoWindowForObj(string building) {
        closeMovementUI();
        _currentBuildableObject = building;
        // The key is stored before setupUI so the build button acts on this item.
        craftableObjectUI.GetComponent<CraftableBuildableInfoUI>().setupUI(building);
    }

    public void showInfoWindowForObjLocked(string building)
    {
        closeMovementUI();
        _currentBuildableObject = building;
        craftableObjectUI.GetComponent<CraftableBuildableInfoUI>().setupLockedUI(building);
    }

    public void closeUI() {
        // Selected drag items are deselected before the panels close.
        foreach (DragHandler item in FindObjectsOfType<DragHandler>())
        {
            if (item.itemSelected)
            {
                item.setNotSelected();
            }
        }

        playerInventoryUI.SetActive(false);
        closeAccessUI();
        inventoryUI.SetActive(false);
        playerStatsUI.SetActive(false);

        _movementUI.SetActive(true);
    }

    private void closeAccessUI() {
        foreach (DragHandler item in FindObjectsOfType<DragHandler>())
        {
            if (item.itemSelected)
            {
                // Clears the shared static selection as well as each item's own flag.
                DragHandler.itemClicked = null;
                item.itemSelected = false;
                item.setNotSelected();
            }
        }

        inventoryUI.SetActive(false);
        playerStatsUI.SetActive(false);
        craftingUI.SetActive(false);
        _shipShopMenu.SetActive(false);
        craftableObjectUI.SetActive(false);
        _itemShopUI.SetActive(false);
        _producableBuildingUI.SetActive(false);
        _deleteItemButton.SetActive(false);
        _tasksPanelUI.SetActive(false);
        _multiplayerShopUI.SetActive(false);
        _shipShopInfo.SetActive(false);
        // Every call also runs stackAndClean on the FirebaseAuth reference.
        _firebaseAuth.stackAndClean();
    }

    public void openCraftingMenu() {
        // Crafting does not open in the MultiplayerScene.
        if (!SceneManager.GetActiveScene().name.Equals("MultiplayerScene")) {
            closeAccessUI();
            craftingUI.SetActive(true);
            craftableObjectUI.SetActive(true);
        }
    }

    public void openInventoryUI() {
        closeAccessUI();
        inventoryUI.SetActive(true);
        playerStatsUI.SetActive(true);
    }

    public void destoryCurrentObj() {
        // Deletion waits for confirmation: only the dialog's yes button destroys anything.
        GameObject dialog = Instantiate(_dialogPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        dialog.GetComponent<DialogController>()._yesButton.onClick.AddListener(() =>
   {
       FindObjectOfType<UIHelper>().buttonClickSound();
       // A ship shop platform also takes its controller's GameObject with it.
       if (interactingObject.GetComponent<ShipShopPlatform>() != null)
       {
           Destroy(interactingObject.GetComponent<ShipShopPlatform>()._shipShopController.gameObject);
       }
       Destroy(interactingObject);
       // The panels close before the dialog itself is destroyed.
       closeUI();
       Destroy(dialog);
   });



    }

    public void openCloseOptions() {
        closeUI();
        // closeUI runs first, then the options panel toggles its own state.
        if (_optionsUI.activeInHierarchy) {
            _optionsUI.SetActive(false);
        } else {
            _optionsUI.SetActive(true);
        }

    }

}
