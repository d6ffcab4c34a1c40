/*
 * Scatters randomly chosen prefabs over a terrain and keeps a list of what it spawned, so the
 * batch can be logged or destroyed later. placeObjects must run first: it resets that list and
 * caches the terrain's position and size as whole numbers, which spawnGO reads on every spawn.
 * placeObject then spawns either only the mixed pool or, when its count is zero, each typed pool
 * in turn. Each instance gets a minimap icon if it carries MinimapItem, is recorded, and is
 * parented under a scene object found by name.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;

public class ProceduralObjectPlacement : MonoBehaviour {

	public Terrain _terrain;
	/// <summary>
	/// When this is above zero, only _objectsToPlace are spawned and every typed count below is
	/// ignored.
	/// </summary>
	public int _numberOfObjects;

	[Header("ALL OF")]
	public GameObject[] _objectsToPlace;

	[Header("OR TYPES")]

	[Header("COUNT:")]
	public int _numberEnemies;
	public GameObject[] _enemies;

	[Header("COUNT:")]
	public int _numberOfTrees;
	public GameObject[] _trees;

	[Header("COUNT:")]
	public int _numberOfBushes;
	public GameObject[] _bushes;

	[Header("COUNT:")]
	public int _numberOfSpecial;
	public GameObject[] _special;

	[Header("COUNT:")]
	public int _numberOfSpecialTwo;
	public GameObject[] _specialTwo;

	private int _numberOfPlacedObjects;

	/// <summary>
	/// Filled by placeObject and read by deletePlacedObjects and countSame; it is cleared only at
	/// the start of placeObjects.
	/// </summary>
	public List<GameObject> _placedGameObjects = new List<GameObject>();

	/// <summary>
	/// Terrain bounds truncated to ints; they stay stale until placeObjects refreshes them.
	/// </summary>
	private int _terrainWidth;
	private int _terrainLength;
	private int _terrainPosX;
	private int _terrainPosZ;

	public GameObject _minimapIconGo;

	public void placeObjects() {
		if(_terrain == null) {
			_terrain = GetComponent<Terrain>();
		}
		_placedGameObjects.Clear();
		_terrainWidth = (int)_terrain.terrainData.size.x;
		_terrainLength = (int)_terrain.terrainData.size.z;
		_terrainPosX = (int)_terrain.transform.position.x;
		_terrainPosZ = (int)_terrain.transform.position.z;
		placeObject();
	}

	private void placeObject()
	{
		// Looked up once per run; every spawned object is parented under it.
		GameObject environment = GameObject.Find("Enviroment");

		// BONANZA!
		if(_numberOfObjects > 0) {
			for(int i = 0; i < _numberOfObjects; i++) {
				GameObject spawnedGO = spawnGO(_objectsToPlace[UnityEngine.Random.Range(0, _objectsToPlace.Length)]);
				populateMinimapIcon(spawnedGO);
				_placedGameObjects.Add(spawnedGO);
				spawnedGO.transform.parent = environment.transform;
			}
			return;
		}

		if(_numberEnemies > 0) {
			for(int i = 0; i < _numberEnemies; i++) {
				GameObject spawnedGO = spawnGO(_enemies[UnityEngine.Random.Range(0, _enemies.Length)]);
				populateMinimapIcon(spawnedGO);
				_placedGameObjects.Add(spawnedGO);
				spawnedGO.transform.parent = environment.transform;
			}
		}

		for(int i = 0; i < _numberOfTrees; i++) {
			GameObject spawnedGO = spawnGO(_trees[UnityEngine.Random.Range(0, _trees.Length)]);
			populateMinimapIcon(spawnedGO);
			_placedGameObjects.Add(spawnedGO);
			spawnedGO.transform.parent = environment.transform;
		}

		for(int i = 0; i < _numberOfBushes; i++) {
			GameObject spawnedGO = spawnGO(_bushes[UnityEngine.Random.Range(0, _bushes.Length)]);
			populateMinimapIcon(spawnedGO);
			_placedGameObjects.Add(spawnedGO);
			spawnedGO.transform.parent = environment.transform;
		}

		for(int i = 0; i < _numberOfSpecial; i++) {
			GameObject spawnedGO = spawnGO(_special[UnityEngine.Random.Range(0, _special.Length)]);
			populateMinimapIcon(spawnedGO);
			_placedGameObjects.Add(spawnedGO);
			spawnedGO.transform.parent = environment.transform;
		}

		for(int i = 0; i < _numberOfSpecialTwo; i++) {
			GameObject spawnedGO = spawnGO(_specialTwo[UnityEngine.Random.Range(0, _specialTwo.Length)]);
			populateMinimapIcon(spawnedGO);
			_placedGameObjects.Add(spawnedGO);
			spawnedGO.transform.parent = environment.transform;
		}
	}

	private GameObject spawnGO(GameObject prefab) {
		// Integer Random.Range excludes its upper bound, so with the terrain at x = 0 and width
		// 500 the x lands in 10..489, keeping a 10-unit margin from each edge.
		int xPos = UnityEngine.Random.Range(_terrainPosX + 10, _terrainPosX + _terrainWidth - 10);
		int zPos = UnityEngine.Random.Range(_terrainPosZ + 10, _terrainPosZ + _terrainLength - 10);
		// Height comes from Terrain.activeTerrain, not _terrain, so both should be the same
		// terrain. SampleHeight is relative to the terrain, so its own height is added.
		float yPos = Terrain.activeTerrain.SampleHeight(new Vector3(xPos, 0, zPos)) + Terrain.activeTerrain.transform.position.y;
		// Prefabs whose name contains Iron sit 0.32 units above the sampled ground.
		if(prefab.name.Contains("Iron")) {
			yPos += 0.32f;
		}
		// Keeps the prefab's own rotation and adds a random whole-degree yaw of 0 to 359.
		return Instantiate(prefab, new Vector3(xPos, yPos, zPos), prefab.transform.rotation *  Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
	}

	/// <summary>
	/// Only objects with a MinimapItem get an icon: it sits _yPosition above the object, takes its
	/// sprite and scale from MinimapItem, and is parented to the object, so it moves and is
	/// destroyed with it.
	/// </summary>
	private void populateMinimapIcon(GameObject go) {
		if(go.GetComponent<MinimapItem>() != null) {
			Vector3 pos = new Vector3(go.transform.position.x, go.transform.position.y + go.GetComponent<MinimapItem>()._yPosition, go.transform.position.z);
			GameObject newMinimapObj = Instantiate(_minimapIconGo, pos, Quaternion.Euler(268, 0, 180));
			newMinimapObj.GetComponent<SpriteRenderer>().sprite = go.GetComponent<MinimapItem>()._minimapIcon;
			newMinimapObj.transform.localScale = go.GetComponent<MinimapItem>()._iconScale;
			newMinimapObj.transform.parent = go.transform;
		}
	}

	public void deletePlacedObjects() {
		foreach(GameObject go in _placedGameObjects) {
			// DestroyImmediate also works outside play mode; the list keeps its destroyed entries
			// until the next placeObjects clears it.
			DestroyImmediate(go);
		}
	}

	/// <summary>
	/// Logs how many objects were placed, then the itemID of each one that carries ItemID.
	/// </summary>
	public void countSame() {
		Debug.Log(_placedGameObjects.Count);
		foreach(GameObject go in _placedGameObjects) {
			if(go.GetComponent<ItemID>() != null) {
				Debug.Log(go.GetComponent<ItemID>().itemID);
			}
		}
	}

    
}
