/*
 * Handles drops onto the multiplayer shop. An object whose name contains player is taken from the
 * inventory and renamed, so Axe&player becomes Axe&MP_SHOP.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MpShopDropHandler : MonoBehaviour, IHasChanged
{

    public PlayerInventory  _playerInventory;

    public void HasChanged(GameObject go)
    {
        if (go.name.ToLower().Contains("player"))
        {
            _playerInventory.removeObjectFromInventory(go);
            char delimiter = '&';
            string[] nameParts = go.name.Split(delimiter);
            go.name = nameParts[0] + "&MP_SHOP";
        }
    }
}
