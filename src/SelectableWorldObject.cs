/*
 * Clickable world object: a pointer click hands it to the player's controller as the target, which
 * can then swap its renderer material between normal and selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectableWorldObject : MonoBehaviour , IPointerClickHandler
{
	public Material _normalMaterial;
	public Material _selectedMaterial;

	public bool _shouldFocus = false;

	public Transform _shootingPoint;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Needs a scene object named exactly "PlayerMax" with PlayerControllerManager, or this
        // click throws.
        GameObject.Find("PlayerMax").GetComponent<PlayerControllerManager>().setTargetObject(this.gameObject);
    }

    public void selectObject()
    {
		if (GetComponent<Renderer>()!=null) {
			GetComponent<Renderer>().material = _selectedMaterial;
		}
		if (GetComponentInChildren<Renderer>() != null) {
			GetComponentInChildren<Renderer>().material = _selectedMaterial;
		}
	}

	public void deSelectObject()
	{
		if (GetComponent<Renderer>() !=null){
			GetComponent<Renderer>().material = _normalMaterial;
		}
		if (GetComponentInChildren<Renderer>() != null) {
			GetComponentInChildren<Renderer>().material = _normalMaterial;
		}
	}

}
