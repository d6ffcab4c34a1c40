using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableSceneObjcts : MonoBehaviour {
	public void disableUIObjects () {
		StartCoroutine(disableAll());
	}

	private IEnumerator disableAll () {
		ObjectToDisable[] allObjs = GameObject.FindObjectsOfType<ObjectToDisable>();
		foreach (ObjectToDisable s in allObjs) {
			s.gameObject.SetActive(false);
		}
		yield return null;
	}
}
