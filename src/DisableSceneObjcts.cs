/*
 * Deactivates the GameObject of every active ObjectToDisable marker when disableUIObjects is
 * called. All the work happens in the coroutine's first step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableSceneObjcts : MonoBehaviour {
	public void disableUIObjects () {
		StartCoroutine(disableAll());
	}

	private IEnumerator disableAll () {
		// FindObjectsOfType returns only active objects, so objects that are already inactive are
		// not touched.
		foreach (ObjectToDisable s in GameObject.FindObjectsOfType<ObjectToDisable>()) {
			s.gameObject.SetActive(false);
		}
		yield return null;
	}
}
