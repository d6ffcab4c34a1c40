/*
 * Activates the assigned large-map object when openLargeMap is called.
 */
using UnityEngine;

public class MinimapController : MonoBehaviour {

    public GameObject _largeMap;

    public void openLargeMap()
    {
        _largeMap.SetActive(true);
    }
}
