/*
 * Routes a click on a building to the interact menu: a hit on the cloned build task panel opens
 * the task panel, and any other hit opens the basic inventory UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnBuildingInteract : MonoBehaviour, IPointerClickHandler
{
    public bool _interactable = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_interactable)
        {
            if (eventData.pointerCurrentRaycast.gameObject.name.Equals("Taskpanel_build(Clone)"))
            {
                InteractMenuController.instance.showInteractTaskPanel(gameObject);
            } 
            else
            {
                InteractMenuController.instance.showBasicInventoryUI(gameObject);
            }
        }
    }
}
