/*
 * Fills a container with one button per buildable prefab in GameplayResources.buildableObjects,
 * ordered by the level at which each unlocks, and empties it when the component is disabled.
 * Enabling rebuilds the list, so toggling the object refreshes it, and CraftableBuildableInfoUI
 * calls destroyUI then setupUI after a purchase. Each button gets its own UnlockableItem copied
 * from the prefab, with the lock state resolved against the names in
 * Game.current.unlockedItemsPurchased.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class BuildableObjectsConstructor : MonoBehaviour {
    public GameObject buttonObject;
    public GameObject container;

    void OnDisable()
    {
        destroyUI();
    }

    void OnEnable()
    {
        setupUI();
    }


    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so the old buttons still exist while a
    /// setupUI call that follows in the same frame adds the new ones.
    /// </summary>
    public void destroyUI() {
        foreach (Transform t in container.transform) {
            Destroy(t.gameObject);
        }

    }

    public void setupUI() {

        // Ascending by unlock level, so low-level items come first; OrderBy is stable, so equal
        // levels keep the dictionary's enumeration order.
        var itemData = GameplayResources.buildableObjects.OrderBy(i => i.Value.GetComponent<UnlockableItem>()._unlockedAtLevel);
        foreach (KeyValuePair<string, GameObject> entry in itemData)
        {
            
                GameObject button = Instantiate(buttonObject, container.transform.position, Quaternion.identity);
                // Passing false keeps the prefab's local layout values, so the container places
                // the button instead of its world position being preserved.
                button.transform.SetParent(container.transform, false);
                // Without a TranslationManager the button keeps the name set in its prefab.
                if (TranslationManager.instance != null)
                {
                button.GetComponent<ButtonUI>().buttonName = TranslationManager.instance.getSingleLocalizedValueForKey(entry.Value.GetComponent<Building>().objectName); 
                }

                button.GetComponent<ButtonUI>().buildableObjectName = entry.Key;
                button.GetComponent<ButtonUI>()._objectIcon = entry.Value.GetComponent<Building>()._buildableObjectIcon;
                button.GetComponent<ButtonUI>()._goldIcon.enabled = false;

                // The component is read back through GetComponent below; when the prefab has no
                // UnlockableItem its fields stay at their defaults.
                button.AddComponent<UnlockableItem>();
                if (entry.Value.GetComponent<UnlockableItem>() != null)
                {
                    button.GetComponent<UnlockableItem>()._talentPointsCost = entry.Value.GetComponent<UnlockableItem>()._talentPointsCost;
                    button.GetComponent<UnlockableItem>()._unlockedAtLevel = entry.Value.GetComponent<UnlockableItem>()._unlockedAtLevel;
                    button.GetComponent<UnlockableItem>()._isLocked = entry.Value.GetComponent<UnlockableItem>()._isLocked;
                    button.GetComponent<UnlockableItem>()._purchased = entry.Value.GetComponent<UnlockableItem>()._purchased;
                // An item not marked purchased on the prefab counts as unlocked only if its prefab
                // name is in the save's purchased list; anything else is shown locked.
                if (!button.GetComponent<UnlockableItem>()._purchased)
                {
                    if (Game.current.unlockedItemsPurchased.Contains(entry.Value.name)) {
                        button.GetComponent<UnlockableItem>()._isLocked = false;
                        button.GetComponent<UnlockableItem>()._purchased = true;
                    } else {
                        button.GetComponent<UnlockableItem>()._isLocked = true;
                        button.GetComponent<UnlockableItem>()._purchased = false;
                    } 

                }
                }
            
        }
    }    

}
