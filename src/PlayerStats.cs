/*
 * Shows the character's HP, XP, level, food, water and resistances from Game.current.character in
 * the menu and inventory panels, and applies armour. Start fills in the names, sets the XP slider
 * maxima from getXpToLevel, clears the stored resistances and re-equips the saved armour through
 * changeArmorTo. FixedUpdate refreshes the displays each physics step, opens the death screen once
 * HP, food or water reaches 0, and raises the level when XP reaches the threshold. changeArmorTo
 * and changeArmorToNormal swap the body and head material and the resistance totals, and
 * changeArmorTo also saves the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
    //for menu
    public Text _charName;
    public Text _charHP;
    public Text _charXP;
    public Text _charLevel;
    public Slider _hpSlider;
    public Slider _xpSlider;
    //for inventory
    public Text _charNameInventory;
    public Text _charHPInventory;
    public Text _charXPInventory;
    public Slider _hpSliderInventory;
    public Slider _xpSliderInventory;
    public Slider _energyInventory;
    public Text _foodPercent;
    public Text _waterPercent;
    public Text _fireResistance;
    public Text _coldResistance;
    public Text _poisionResistance;


    public GameObject charArmor;
    public GameObject charHeadArmor;
    /// <summary>
    /// Keeps the death screen from being reactivated every step. Start sets it false, so a scene
    /// reload through reloadScene starts fresh.
    /// </summary>
    public bool _showingDeathScreen;
    public GameObject _deathScreen;

    /// <summary>
    /// Material that changeArmorToNormal puts on both the body and head renderers.
    /// </summary>
    public Material _materialNaked;
    /// <summary>
    /// Parent transform for the inventory item that Start recreates for saved armour.
    /// </summary>
    public GameObject _armorSlot;
    public PlayerInventory playerInventory;

    public GameObject _levelUpEffect;


    // Use this for initialization
    void Start()
    {
        _showingDeathScreen = false;
        _charName.text = Game.current.character.characterName.ToUpper();
        _charNameInventory.text = Game.current.character.characterName.ToUpper();
        // Both XP slider maxima come from the threshold of the current level.
        _xpSliderInventory.maxValue = getXpToLevel();
        _xpSlider.maxValue = getXpToLevel();
        // Equipping the saved armour adds its resistances, so the stored values, which already
        // hold them, are cleared first.
        Game.current.character._fireResistance = Game.current.character._coldResistance = Game.current.character._poisionResistance = 0;
        // armourName is looked up as a catalogue key, while changeArmorTo stores the material's
        // name. An armour item's key and its material name must therefore match for the restore to
        // work.
        changeArmorTo(getInvItem(Game.current.character.armourName));
        if (!Game.current.character.armourName.Equals("armor_naked"))
        {
            // Saved armour other than the naked one also gets an item in the armour slot, named
            // as one dropped there so that taking it out resets the armour.
            playerInventory.createNewInventoryItem(_armorSlot.transform, getInvItem(Game.current.character.armourName).gameObject, playerInventory._slotItemUIObject).name = Game.current.character.armourName + "&armo_slot";
        }
    }

    /// <summary>
    /// Turns a name into a catalogue InventoryItem, ignoring everything from the first &amp; on;
    /// for example armor_x&amp;armo_slot resolves as armor_x. It returns null when no key matches
    /// or the matching object has no InventoryItem. On a match it also removes that object's name
    /// from Game.current.inventoryItems.
    /// </summary>
    private InventoryItem getInvItem(string inventoryItem)
    {
        string tmpItem = inventoryItem;
        if (tmpItem.Contains("&"))
        {
            tmpItem = tmpItem.Split('&')[0];
        }
        foreach (KeyValuePair<string, GameObject> item in GameplayResources.allInventoryGameObjects)
        {
            if (tmpItem.Equals(item.Key))
            {
                InventoryItem foundItem = item.Value.GetComponent<InventoryItem>();
                if (foundItem != null)
                {
                    Game.current.inventoryItems.Remove(item.Value.name);
                    return foundItem;
                }
            }
        }
        return null;
    }

    public void reloadScene()
    {
        // Reloads the active scene by name, which runs Start again on every object, this one
        // included.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void showDeathScreen()
    {
        _deathScreen.SetActive(true);
    }

    private IEnumerator showLevelUpEffect()
    {
        // Announces the level-up and shows the effect object for 10 seconds.
        NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("you.leveled.up"));
        _levelUpEffect.SetActive(true);
        yield return new WaitForSeconds(10f);
        _levelUpEffect.SetActive(false);
    }

    void FixedUpdate()
    {
        // HP, food or water at 0 or below opens the death screen, and the flag keeps it to one
        // activation.
        if (Game.current.character.characterHP <= 0 && !_showingDeathScreen)
        {
            showDeathScreen();
            _showingDeathScreen = true;
        }
        if (Game.current.character.characterFood <= 0 && !_showingDeathScreen)
        {
            showDeathScreen();
            _showingDeathScreen = true;
        }
        if (Game.current.character.characterWater <= 0 && !_showingDeathScreen)
        {
            showDeathScreen();
            _showingDeathScreen = true;
        }
        _charHP.text = string.Empty + Game.current.character.characterHP;
        _charXP.text = string.Empty + Game.current.character.characterXP;
        _charLevel.text = string.Empty + Game.current.character.characterLevel;
        _foodPercent.text = Game.current.character.characterFood + " %";
        _waterPercent.text = Game.current.character.characterWater + " %";
        _hpSlider.value = Game.current.character.characterHP;
        _xpSlider.value = Game.current.character.characterXP;
        //level up get new xp
        if (Game.current.character.characterXP >= getXpToLevel())
        {
            Game.current.character.characterXP = 0;
            Game.current.character.characterLevel++;
            StartCoroutine(showLevelUpEffect());
            _xpSlider.maxValue = getXpToLevel();
            _xpSliderInventory.maxValue = getXpToLevel();
        }

        _charHPInventory.text = string.Empty + Game.current.character.characterHP;
        _charXPInventory.text = string.Empty + Game.current.character.characterXP;
        _hpSliderInventory.value = Game.current.character.characterHP;
        _xpSliderInventory.value = Game.current.character.characterXP;
        //level up get new xp
        if (Game.current.character.characterXP >= getXpToLevel())
        {
            Game.current.character.characterXP = 0;
            Game.current.character.characterLevel++;
        }
    }

    /// <summary>
    /// The threshold is 200 times the level for levels 1 to 40, for example level 7 needs 1400. Any
    /// other level gets 999999999.
    /// </summary>
    private int getXpToLevel()
    {
        int xpToLevel = 0;
        switch (Game.current.character.characterLevel)
        {
            case 1:
                xpToLevel = 200;
                break;
            case 2:
                xpToLevel = 400;
                break;
            case 3:
                xpToLevel = 600;
                break;
            case 4:
                xpToLevel = 800;
                break;
            case 5:
                xpToLevel = 1000;
                break;
            case 6:
                xpToLevel = 1200;
                break;
            case 7:
                xpToLevel = 1400;
                break;
            case 8:
                xpToLevel = 1600;
                break;
            case 9:
                xpToLevel = 1800;
                break;
            case 10:
                xpToLevel = 2000;
                break;
            case 11:
                xpToLevel = 2200;
                break;
            case 12:
                xpToLevel = 2400;
                break;
            case 13:
                xpToLevel = 2600;
                break;
            case 14:
                xpToLevel = 2800;
                break;
            case 15:
                xpToLevel = 3000;
                break;
            case 16:
                xpToLevel = 3200;
                break;
            case 17:
                xpToLevel = 3400;
                break;
            case 18:
                xpToLevel = 3600;
                break;
            case 19:
                xpToLevel = 3800;
                break;
            case 20:
                xpToLevel = 4000;
                break;
            case 21:
                xpToLevel = 4200;
                break;
            case 22:
                xpToLevel = 4400;
                break;
            case 23:
                xpToLevel = 4600;
                break;
            case 24:
                xpToLevel = 4800;
                break;
            case 25:
                xpToLevel = 5000;
                break;
            case 26:
                xpToLevel = 5200;
                break;
            case 27:
                xpToLevel = 5400;
                break;
            case 28:
                xpToLevel = 5600;
                break;
            case 29:
                xpToLevel = 5800;
                break;
            case 30:
                xpToLevel = 6000;
                break;
            case 31:
                xpToLevel = 6200;
                break;
            case 32:
                xpToLevel = 6400;
                break;
            case 33:
                xpToLevel = 6600;
                break;
            case 34:
                xpToLevel = 6800;
                break;
            case 35:
                xpToLevel = 7000;
                break;
            case 36:
                xpToLevel = 7200;
                break;
            case 37:
                xpToLevel = 7400;
                break;
            case 38:
                xpToLevel = 7600;
                break;
            case 39:
                xpToLevel = 7800;
                break;
            case 40:
                xpToLevel = 8000;
                break;
            default:
                xpToLevel = 999999999;
                break;
        }
        return xpToLevel;
    }

    public void changeArmorToNormal()
    {
        // Unequips armour: the name becomes armor_naked, both renderers get the naked material,
        // all three resistances go to 0, and the HP and energy maxima reset to 100, which removes
        // any armour bonus.
        Game.current.character.armourName = "armor_naked";
        charArmor.GetComponent<Renderer>().sharedMaterial = _materialNaked;
        charHeadArmor.GetComponent<Renderer>().sharedMaterial = _materialNaked;
        Game.current.character._coldResistance = 0;
        Game.current.character._poisionResistance = 0;
        Game.current.character._fireResistance = 0;
        _hpSliderInventory.maxValue = 100;
        _energyInventory.maxValue = 100;
        _fireResistance.text = string.Empty + Game.current.character._fireResistance;
        _coldResistance.text = string.Empty + Game.current.character._coldResistance;
        _poisionResistance.text = string.Empty + Game.current.character._poisionResistance;
    }
    public void changeArmorTo(InventoryItem invItem)
    {
        // Totals accumulate: for example, fire resistance 5 plus an item's 3 gives 8. The previous
        // armour's values must therefore be cleared first, as Start does. The item needs a
        // PlayerItemStats component.
        Game.current.character.armourName = invItem._material.name;
        charArmor.GetComponent<Renderer>().sharedMaterial = invItem._material;
        charHeadArmor.GetComponent<Renderer>().sharedMaterial = invItem._material;
        PlayerItemStats tmpItemStats = invItem.gameObject.GetComponent<PlayerItemStats>();
        Game.current.character._coldResistance += tmpItemStats._coldResistance;
        Game.current.character._poisionResistance += tmpItemStats._poisionResistance;
        Game.current.character._fireResistance += tmpItemStats._fireResistance;
        _hpSliderInventory.maxValue += tmpItemStats._extraHP;
        _energyInventory.maxValue += tmpItemStats._extraEnergy;
        _fireResistance.text = string.Empty + Game.current.character._fireResistance;
        _coldResistance.text = string.Empty + Game.current.character._coldResistance;
        _poisionResistance.text = string.Empty + Game.current.character._poisionResistance;
        // Each equip is written to the save at once.
        SaveLoad.Save();
    }
}
