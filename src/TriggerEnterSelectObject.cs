/*
 * Object highlighted by proximity. Selecting shows the player's interact button and swaps in
 * _selectedMaterials; deselecting hides the button and restores the materials cached on Start.
 * When a built object overlaps it, the object marks itself harvested and hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerEnterSelectObject : MonoBehaviour {
	Material[] normalmats;
	
	public Material[] _selectedMaterials = new Material[5];
	private GameObject _player;

	void Start () {
		_player = GameObject.Find("PlayerMax");
		// Cached once here so deSelectObject can restore the original set.
		normalmats = GetComponent<Renderer>().materials;
	}

	public void selectObject()
	{
		_player.GetComponent<PlayerControllerManager>()._interactButton.GetComponent<Image>().enabled = true;
		_player.GetComponent<PlayerControllerManager>()._interactButtonInner.GetComponent<Image>().enabled = true;

		Material[] mats = GetComponent<Renderer>().materials;
			// The highlight is skipped unless the renderer has exactly as many materials as
			// _selectedMaterials, which defaults to five.
			if (mats.Length == _selectedMaterials.Length)
			{
				for (int i = 0; i < mats.Length; i++)
				{
					mats[i] = _selectedMaterials[i];
				}
				GetComponent<Renderer>().materials = mats;
			}

	}
	public void deSelectObject()
	{
		_player.GetComponent<PlayerControllerManager>()._interactButton.GetComponent<Image>().enabled = false;
		_player.GetComponent<PlayerControllerManager>()._interactButtonInner.GetComponent<Image>().enabled = false;

		GetComponent<Renderer>().materials = normalmats;
	}


	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name.Contains("build") && !gameObject.name.Contains("Shop_crate"))
		{
			if (other.GetComponent<SaveObjectHelper>() != null && other.GetComponent<SaveObjectHelper>().wasBuilt)
			{
				GetComponent<SaveObjectHelper>().wasHarvested = true;
				gameObject.SetActive(false);
			}
		}
	}

}
