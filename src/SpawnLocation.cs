/*
 * Marks a spawn point and stores an integer rotation value for it.
 */
using UnityEngine;

public class SpawnLocation : MonoBehaviour {

    public int _atRotation;

}
