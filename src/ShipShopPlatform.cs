using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Landing platform of a ship shop; deleting it also deletes its ship.
/// </summary>
public class ShipShopPlatform : MonoBehaviour, IPointerClickHandler
{
    public ShipShopController _shipShopController;

    public void OnPointerClick(PointerEventData eventData)
    {
        InteractMenuController.instance.showInteractMenuShipShopInfo(gameObject);
    }
}
