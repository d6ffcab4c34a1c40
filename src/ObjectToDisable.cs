/*
 * Empty marker component; DisableSceneObjcts deactivates every active object that carries it.
 */
using UnityEngine;

public class ObjectToDisable : MonoBehaviour {
}
