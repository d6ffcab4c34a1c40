/*
 * Builds static lookups from prefab name to prefab when the component wakes, one for each of the
 * Resources folders Buildable, Plants, PickUps, PlayerSkins and Extras. Because they are static,
 * the tables are shared by all code and outlive scene changes. Every prefab except those from
 * Extras also goes into allInventoryGameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameplayResources : MonoBehaviour
{
    public static Dictionary<string, GameObject> buildableObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> plantableObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> pickUpObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> playerSkins = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> extras = new Dictionary<string, GameObject>();  //Store objects that are not kept in the inventory

    /// <summary>
    /// This union of the first four tables is keyed by prefab name, so names must be unique across
    /// those four folders, not just within one.
    /// </summary>
    public static Dictionary<string, GameObject> allInventoryGameObjects = new Dictionary<string, GameObject>();


    void Awake()
    {
        // Each table is cleared before it is refilled, because the static dictionaries keep their
        // entries when Awake runs again, and Add throws on a key that is already present.
        allInventoryGameObjects.Clear();
        buildableObjects.Clear();
        foreach(GameObject gameObj in Resources.LoadAll<GameObject>("Buildable"))
        {
            // A second prefab with an existing name makes Add throw ArgumentException, which ends
            // Awake and leaves the later tables unfilled.
            buildableObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        plantableObjects.Clear();
        foreach (GameObject gameObj in Resources.LoadAll<GameObject>("Plants"))
        {
            plantableObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        pickUpObjects.Clear();
        foreach (GameObject gameObj in Resources.LoadAll<GameObject>("PickUps"))
        {
            pickUpObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        playerSkins.Clear();
        foreach (GameObject gameObj in Resources.LoadAll<GameObject>("PlayerSkins"))
        {
            playerSkins.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        extras.Clear();
        foreach (GameObject gameObj in Resources.LoadAll<GameObject>("Extras"))
        {
            extras.Add(gameObj.name, gameObj);
        }
    }


}
