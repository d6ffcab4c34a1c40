/*
 * On Awake, places one randomly chosen prefab at each spawn location, keeping the prefab's own
 * rotation and parenting the new object to that location.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomItemSpawn : MonoBehaviour {

    public GameObject[] _itemsToSpawn;
    public Transform[] _spawnLocations;

    // Use this for initialization
    void Awake()
    {
        foreach (Transform spawn in _spawnLocations)
        {
            // The int overload of Random.Range excludes its maximum, so indices run from 0 to
            // Length minus 1; an empty array makes the indexing throw.
            GameObject prefab = _itemsToSpawn[Random.Range(0,_itemsToSpawn.Length)];
            GameObject newSpawn = Instantiate(prefab, spawn.transform.position, prefab.transform.rotation);
            newSpawn.transform.SetParent(spawn.transform, true);
        }
    }
}
