using UnityEngine;

/// <summary>
/// The ship shop's ship: an ItemContainer whose cargo is sold for gold when it takes off.
/// </summary>
public class ShipShopController : MonoBehaviour
{
    public GameObject _landingPlatformPrefab;

    /// <summary>
    /// Called once when the ship is built: places its landing platform under the ship, beside it
    /// in the hierarchy, and links the platform back to this ship.
    /// </summary>
    public void spawnLandingZone()
    {
        GameObject platform = Instantiate(_landingPlatformPrefab, transform.position, transform.rotation);
        platform.transform.SetParent(transform.parent, true);
        platform.GetComponent<ShipShopPlatform>()._shipShopController = this;
    }

    /// <summary>
    /// Pays the sell value the open container UI shows, then empties the cargo: the saved list and
    /// the UI slots, so closing the menu does not write the items back.
    /// </summary>
    public void takeOffToSpace()
    {
        Game.current.playerGold += ItemContainerUI._goldGainAmount;
        GetComponent<SaveObjectHelper>()._itemContainerItems.Clear();
        ItemContainerUI ui = FindObjectOfType<ItemContainerUI>();
        if (ui != null)
        {
            ui.cleanupInventoryItems();
            ui.showSellCost();
        }
    }
}
