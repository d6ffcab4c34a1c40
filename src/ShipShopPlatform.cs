using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Landing platform of a ship shop; deleting it also deletes its ship.
/// </summary>
public class ShipShopPlatform : MonoBehaviour, IPointerClickHandler
{
    public ShipShopController _shipShopController;

    void Start()
    {
        // A platform loaded from a save finds its ship again: the ship stands where it landed.
        if (_shipShopController == null)
        {
            _shipShopController = FindObjectsOfType<ShipShopController>().FirstOrDefault(s => Vector3.Distance(s.transform.position, transform.position) < 0.01f);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        InteractMenuController.instance.showInteractMenuShipShopInfo(gameObject);
    }
}
