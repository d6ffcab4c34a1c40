/*
 * Instantiates the player prefab on Awake, names it PlayerMax and moves it to the object named
 * PlayerSpawnLoc.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {

	public GameObject _player;
	
	// Use this for initialization
	void Awake () {
		GameObject spawnLocation = GameObject.Find("PlayerSpawnLoc");
		GameObject player = Instantiate(_player,transform.position,Quaternion.identity);
		player.name = "PlayerMax";
		player.transform.position = spawnLocation.transform.position;
	}
    
}
