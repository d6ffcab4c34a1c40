using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds static name-to-prefab lookups from Resources folders. Static dictionaries outlive a
/// scene, so Awake clears them first to avoid duplicate keys when the scene reloads.
/// </summary>
public class GameplayResources : MonoBehaviour
{
    public static Dictionary<string, GameObject> buildableObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> plantableObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> pickUpObjects = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> playerSkins = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> extras = new Dictionary<string, GameObject>();  //Store objects that are not kept in the inventory

    public static Dictionary<string, GameObject> allInventoryGameObjects = new Dictionary<string, GameObject>();


    void Awake()
    {
        // Add throws on a duplicate key. Prefab names must therefore be unique across Buildable,
        // Plants, PickUps and PlayerSkins, or Awake stops partway through.
        allInventoryGameObjects.Clear();
        buildableObjects.Clear();
        GameObject[] allBuildableObjects = Resources.LoadAll<GameObject>("Buildable");
        foreach(GameObject gameObj in allBuildableObjects)
        {
            buildableObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        plantableObjects.Clear();
        GameObject[] allPlantableObjects = Resources.LoadAll<GameObject>("Plants");
        foreach (GameObject gameObj in allPlantableObjects)
        {
            plantableObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        pickUpObjects.Clear();
        GameObject[] allPickUpObjects = Resources.LoadAll<GameObject>("PickUps");
        foreach (GameObject gameObj in allPickUpObjects)
        {
            pickUpObjects.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        playerSkins.Clear();
        GameObject[] allPlayerSkins = Resources.LoadAll<GameObject>("PlayerSkins");
        foreach (GameObject gameObj in allPlayerSkins)
        {
            playerSkins.Add(gameObj.name, gameObj);
            allInventoryGameObjects.Add(gameObj.name, gameObj);
        }

        extras.Clear();
        GameObject[] allExtras = Resources.LoadAll<GameObject>("Extras");
        foreach (GameObject gameObj in allExtras)
        {
            // Extras stay out of allInventoryGameObjects, so their names may repeat inventory
            // names.
            extras.Add(gameObj.name, gameObj);
        }
    }


}
