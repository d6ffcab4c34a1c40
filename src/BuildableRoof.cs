using UnityEngine;

public class BuildableRoof : MonoBehaviour
{
	/// <summary>
	/// Hides the roof's collider and every child renderer while the player is underneath; both
	/// come back when he leaves.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = false;
			
			foreach (var mesh in GetComponentsInChildren<Renderer>())
			{
				mesh.enabled = false;
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			GetComponent<Collider>().enabled = true;
			
			foreach (var mesh in GetComponentsInChildren<Renderer>())
			{
				mesh.enabled = true;
			}
		}
	}
}
