/*
 * Shows details for one buildable chosen by its key: name, description and icon, plus either its
 * gold price and level requirement (locked view) or its resource recipe against the player's
 * counts (build view). In the locked view the button spends gold, records the purchase, switches
 * to the build view and rebuilds the BuildableObjectsConstructor list. In the build view the
 * button asks the scene's BuildController to place InteractMenuController's current object. The
 * dictionary and lists are shared state, filled by setupUI or countHasAllResAgain and read by
 * buildObject. Player counts come from counting matching names in Game.current.inventoryItems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftableBuildableInfoUI : MonoBehaviour
{
    public Text _itemName;
    public Text _itemDesc;
    public Text _itemResources;
    public Button _learnorBuildButton;
    public Image _buildingImage;
    public GameObject _player;
    public BuildableObjectsConstructor _buildableObjectsConstructor;

    /// <summary>
    /// Required amount per resource prefab, rebuilt from the Building's parallel type and amount
    /// arrays; a type listed twice makes Dictionary.Add throw an ArgumentException.
    /// </summary>
    public Dictionary<GameObject, int> _resourcesForBuilding = new Dictionary<GameObject, int>();
    /// <summary>
    /// Localized names of the resources the player has enough of; buildObject only compares its
    /// Count.
    /// </summary>
    public List<string> _hasAllRes = new List<string>();
    /// <summary>
    /// Player counts for resources that are still short, used to colour those numbers red.
    /// </summary>
    public List<int> _doesNotAllRes = new List<int>();
    /// <summary>
    /// Player counts for resources that are covered, used to colour those numbers green.
    /// </summary>
    public List<int> _hasAllResColor = new List<int>();

    void Start()
    {
        if (_player == null)
        {
            // Falls back to a scene object found by name when nothing was assigned in the
            // Inspector.
            _player = GameObject.Find("PlayerMax");
        }
    }

    /// <summary>
    /// The panel stays blank until setupUI or setupLockedUI fills it again.
    /// </summary>
    void OnDisable()
    {
        _buildingImage.gameObject.SetActive(false);
        _itemName.text = string.Empty;
        _itemDesc.text = string.Empty;
        _itemResources.text = string.Empty;
        _learnorBuildButton.gameObject.SetActive(false);
    }

    public void setupLockedUI(string item) {
        _buildingImage.gameObject.SetActive(true);
        foreach (KeyValuePair<string, GameObject> entry in GameplayResources.buildableObjects)
        {
            if (entry.Key.Equals(item))
            {
                Building objInfoToBuild = entry.Value.GetComponent<Building>();
                if (objInfoToBuild != null)
                {
                    _itemName.text = TranslationManager.instance.getSingleLocalizedValueForKey(objInfoToBuild.objectName);
                    _itemDesc.text = TranslationManager.instance.getSingleLocalizedValueForKey(objInfoToBuild._itemDesc);
                    _buildingImage.overrideSprite = objInfoToBuild._buildableObjectIcon;

                }
                if (entry.Value.GetComponent<UnlockableItem>() != null)
                {
                    // At or above the required level only the gold price is shown; below it the
                    // unlock level comes first, e.g. level 3 needed at level 2 gives two lines.
                    if (entry.Value.GetComponent<UnlockableItem>()._unlockedAtLevel <= Game.current.character.characterLevel)
                    {
                        _itemResources.text = TranslationManager.instance.getSingleLocalizedValueForKey("gold.name.label") + " : " + entry.Value.GetComponent<UnlockableItem>()._talentPointsCost;
                    }
                    else
                    {
                        _itemResources.text = TranslationManager.instance.getSingleLocalizedValueForKey("unlocked.name.label") + " : "
                            + entry.Value.GetComponent<UnlockableItem>()._unlockedAtLevel + "\n" + TranslationManager.instance.getSingleLocalizedValueForKey("gold.name.label") + " : " + entry.Value.GetComponent<UnlockableItem>()._talentPointsCost;
                    }
                }
                // Clearing first keeps handlers from earlier items from stacking on the same
                // button.
                _learnorBuildButton.onClick.RemoveAllListeners();
                _learnorBuildButton.GetComponent<Button>().onClick.AddListener(() => {
                    FindObjectOfType<UIHelper>().buttonClickSound();
                    buyItem(objInfoToBuild.name);
                });
                // The buy button stays hidden until the player reaches the unlock level, matching
                // the text chosen above.
                if (entry.Value.GetComponent<UnlockableItem>()._unlockedAtLevel > Game.current.character.characterLevel)
                {
                    _learnorBuildButton.gameObject.SetActive(false);
                } else
                {
                    _learnorBuildButton.gameObject.SetActive(true);
                }
                break;
            }
        }

        // The true argument finds the label even when the button was just deactivated by the level
        // check.
        _learnorBuildButton.GetComponentInChildren<Text>(true).text = TranslationManager.instance.getSingleLocalizedValueForKey("buy.name.label");
    }

    /// <summary>
    /// Nothing happens when gold is short. On success the cost is subtracted, the name is recorded
    /// so BuildableObjectsConstructor will show the item unlocked, the panel switches to the build
    /// view and the button list is rebuilt.
    /// </summary>
    void buyItem(string building) {
        foreach (KeyValuePair<string, GameObject> entry in GameplayResources.buildableObjects)
        {
            if (entry.Key.Equals(building))
            {
                Building objInfoToBuild = entry.Value.GetComponent<Building>();
                if (Game.current.playerGold >= entry.Value.GetComponent<UnlockableItem>()._talentPointsCost)
                {
                    Game.current.playerGold -= entry.Value.GetComponent<UnlockableItem>()._talentPointsCost;
                    Game.current.unlockedItemsPurchased.Add(building);
                    setupUI(building);
                    _buildableObjectsConstructor.destroyUI();
                    _buildableObjectsConstructor.setupUI();
                }
            }
        }
    }

    /// <summary>
    /// Every shared collection is cleared first, so the state reflects only the item passed in.
    /// </summary>
    public void setupUI(string item)
    {
        _buildingImage.gameObject.SetActive(true);
        _hasAllRes.Clear();
        _resourcesForBuilding.Clear();
        _doesNotAllRes.Clear();
        _hasAllResColor.Clear();
        _learnorBuildButton.gameObject.SetActive(true);
        _learnorBuildButton.GetComponentInChildren<Text>().text = TranslationManager.instance.getSingleLocalizedValueForKey("build.name.label");
        foreach (KeyValuePair<string, GameObject> entry in GameplayResources.buildableObjects)
        {
            if (entry.Key.Equals(item))
            {
                Building objInfoToBuild = entry.Value.GetComponent<Building>();
                if (objInfoToBuild != null)
                {
                    for (int i = 0; i < objInfoToBuild._resourcesForBuildingType.Length; i++)
                    {
                        // Each type is paired with the amount at the same index, so the amount
                        // array must be at least as long as the type array.
                        _resourcesForBuilding.Add(objInfoToBuild._resourcesForBuildingType[i], objInfoToBuild._resourcesForBuildingAmount[i]);
                    }
                    _itemName.text = TranslationManager.instance.getSingleLocalizedValueForKey(objInfoToBuild.objectName);
                    _itemDesc.text = TranslationManager.instance.getSingleLocalizedValueForKey(objInfoToBuild._itemDesc);
                    _buildingImage.overrideSprite = objInfoToBuild._buildableObjectIcon;
                    
                    System.Text.StringBuilder result = new System.Text.StringBuilder();
                    // Each entry is written as name, count, " / ", required amount, ", "; the
                    // leading space lets the count be found later as a number followed by a space.
                    result.Append(" ");
                    foreach (KeyValuePair<GameObject, int> res in _resourcesForBuilding)
                    {
                        result.Append(TranslationManager.instance.getSingleLocalizedValueForKey(res.Key.GetComponent<TranslationItem>().translationKey));
                        result.Append(" ");
                        result.Append(getPlayerResouceCountForType(res.Key.name));
                        result.Append(" / ");
                        result.Append(res.Value);
                        result.Append(", ");
                        // Equal counts qualify, e.g. 5 held against 5 required counts as covered.
                        if (res.Value <= getPlayerResouceCountForType(res.Key.name)) {
                            _hasAllRes.Add(TranslationManager.instance.getSingleLocalizedValueForKey(res.Key.GetComponent<TranslationItem>().translationKey));
                            _hasAllResColor.Add(getPlayerResouceCountForType(res.Key.name)); 
                        }
                        else {
                            _doesNotAllRes.Add(getPlayerResouceCountForType(res.Key.name));
                        }
                    }
                    // Cuts the trailing ", ", e.g. " Wood 3 / 5, " becomes " Wood 3 / 5";
                    // Mathf.Max keeps the index at 0 when nothing was appended.
                    _itemResources.text = result.ToString().Remove(Mathf.Max(result.Length - 2, 0));
                    
                    // Colouring works by text replacement: "3 " becomes "<color=#ff0000>3
                    // </color>", so " Wood 3 / 5" shows the 3 in red.
                    foreach (int amount in _doesNotAllRes)
                    {
                        string amountString = string.Format("<color=#ff0000>{0} </color>", amount);
                        _itemResources.text = _itemResources.text.Replace(amount + " ", amountString);
                    }
                    // Green tags are applied after the red ones, using the same number-plus-space
                    // match.
                    foreach (int amount in _hasAllResColor)
                    {
                        string amountString = string.Format("<color=#00b200>{0} </color>", amount);
                        _itemResources.text = _itemResources.text.Replace(amount + " ", amountString);
                    }
                    break;
                }
            }
        }

        // The build handler replaces any buy handler left by setupLockedUI.
        _learnorBuildButton.onClick.RemoveAllListeners();
        _learnorBuildButton.GetComponent<Button>().onClick.AddListener(() =>  {
            FindObjectOfType<UIHelper>().buttonClickSound();
            buildObject();
        });
    }

    /// <summary>
    /// Recomputes only the requirements and the covered list against the current inventory, leaving
    /// the text and colour lists untouched, so buildObject can be checked again after the inventory
    /// changes.
    /// </summary>
    public void countHasAllResAgain(string item) {
        _resourcesForBuilding.Clear();
        _hasAllRes.Clear();
        foreach (KeyValuePair<string, GameObject> entry in GameplayResources.buildableObjects)
        {
            if (entry.Key.Equals(item))
            {
                Building objInfoToBuild = entry.Value.GetComponent<Building>();
                if (objInfoToBuild != null)
                {
                    for (int i = 0; i < objInfoToBuild._resourcesForBuildingType.Length; i++)
                    {
                        _resourcesForBuilding.Add(objInfoToBuild._resourcesForBuildingType[i], objInfoToBuild._resourcesForBuildingAmount[i]);
                    }
                    
                    foreach (KeyValuePair<GameObject, int> res in _resourcesForBuilding)
                    {
                        if (res.Value <= getPlayerResouceCountForType(res.Key.name))
                        {
                            _hasAllRes.Add(TranslationManager.instance.getSingleLocalizedValueForKey(res.Key.GetComponent<TranslationItem>().translationKey));
                        }
                    }
                }
            }
        }
    }

    //DEV hack to build without resources
    public void buildDEV() {
        // Same lookup as buildObject, minus the resource check.
        GameObject buildController = GameObject.Find("_BuildController");
        BuildController controller = buildController.GetComponent<BuildController>();
        if (controller != null)
        {
            controller.buildObjectWithName(InteractMenuController.instance._currentBuildableObject);
        }

    }

    public void buildObject() {
        // _hasAllRes gains one entry per covered resource, so the counts match only when none is
        // short; an item with no requirements has 0 and 0 and always passes.
        if (_hasAllRes.Count == _resourcesForBuilding.Count)
        {
            GameObject buildController = GameObject.Find("_BuildController");
            BuildController controller = buildController.GetComponent<BuildController>();
            if (controller != null)
            {
                // The object placed is the key InteractMenuController recorded when the window
                // opened, not one stored in this component.
                controller.buildObjectWithName(InteractMenuController.instance._currentBuildableObject);
            }
        }
    }

    /// <summary>
    /// The inventory holds one string per unit, so 45 "biomass" entries give a count of 45; the
    /// comparison is exact and case-sensitive.
    /// </summary>
    int getPlayerResouceCountForType(string resName) {
        int resCount = 0;
        foreach (string key in Game.current.inventoryItems) {
            if (key.Equals(resName)) {
                resCount++;
            }
        }
        return resCount;
    }

}
