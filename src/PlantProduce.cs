/*
 * Copies the produce ID from the InventoryItem on the same object at Start.
 */
using UnityEngine;

public class PlantProduce : MonoBehaviour {

    public string _produceID;
    public Sprite sprite;
	// Use this for initialization
	void Start () {
        _produceID = GetComponent<InventoryItem>()._inventoryItemID;
	}
}
