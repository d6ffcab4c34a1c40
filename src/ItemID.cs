/*
 * Holds an item identifier string on a GameObject, editable in the Inspector.
 */
using UnityEngine;

public class ItemID : MonoBehaviour {

    [SerializeField]
    public string itemID;
}
