/*
 * Marker component; PlayerControllerManager spawns the player two units above one.
 */
using UnityEngine;

public class SpawnBeacon : MonoBehaviour {
}
