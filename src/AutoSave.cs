/*
 * Periodically snapshots the direct children of the environment object into Game.current's
 * dictionary for the active scene, stamps the scene's log-off time, and writes everything through
 * SaveLoad.Save. Start schedules saveGame in every scene except MultiplayerScene and Tutorial.
 * saveGame passes Game.current.spaceMoney to _firebase.writeMoney when isLoggedInNoUI returns
 * true, then shows the saving image and starts the save coroutine. save clears and rebuilds the
 * dictionary and uses saveObjData to copy each SaveObjectHelper; savedObjectCount, which
 * saveObjData bumps, makes some keys unique. The image is hidden three seconds after the file is
 * written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoSave : MonoBehaviour {

	public GameObject enviroment;
	/// <summary>
	/// Reset to 0 at the start of each save pass and incremented by saveObjData before the record
	/// is added, so the first collected object sees 1, the second 2, and so on.
	/// </summary>
	private int savedObjectCount;
	public GameObject _savingImage;
	private GameObject _player;
	public PlayerStats _playerStats;
	public FirebaseAuth _firebase;

	private void Start () {
		_player = GameObject.Find("PlayerMax");
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		if (!scene.name.Equals("MultiplayerScene") && !scene.name.Equals("Tutorial")) {
			enviroment = GameObject.Find("Enviroment");

			// Invoked by method name: the first call comes after 10 seconds, then one every 300
			// seconds. Renaming saveGame stops the autosave without a compile error.
			InvokeRepeating("saveGame", 10, 300);
		}
	}

	private IEnumerator save () {
		Dictionary<string,SaveObjectData> sceneObjects = new Dictionary<string,SaveObjectData>();
		// In any scene other than these six, objects are collected into the local dictionary
		// above, which is never attached to Game.current.
		switch(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) {
			case "Home":
				sceneObjects = Game.current.sceneObjects;
				break;
			case "Home_Two":
				sceneObjects = Game.current.sceneObjectsHome2;
				break;
			case "Snow":
				sceneObjects = Game.current.sceneObjectsSnow;
				break;
			case "Snow_Two":
				sceneObjects = Game.current.sceneObjectsSnow2;
				break;
			case "Volcanic_Two":
				sceneObjects = Game.current.sceneObjectsVolcanic2;
				break;
			case "Vulcanic":
				sceneObjects = Game.current.sceneObjectsVolcanic;
				break;
			default:
				break;
		}
		// Clears the dictionary owned by Game.current, so objects no longer under the environment
		// drop out of the save.
		sceneObjects.Clear();
		 savedObjectCount = 0;
		// Iterating a Transform yields only direct children; deeper descendants are not saved.
		foreach (Transform child in enviroment.transform)
		{
			GameObject childsGO = child.gameObject;

			if (childsGO.GetComponent<SaveObjectHelper>() != null) {
				//at this very point, we have a gameobject which is a child of enviroment and does have a SaveObjectHelper
				SaveObjectData objectData = saveObjData(childsGO);

				// Objects with an ItemID are keyed by itemID. If that id is already taken, the
				// object falls through to the name-based branch below.
				if (childsGO.GetComponent<ItemID>() != null && !sceneObjects.ContainsKey(childsGO.GetComponent<ItemID>().itemID)) {
					sceneObjects.Add(childsGO.GetComponent<ItemID>().itemID, objectData);
				}
				else if (!sceneObjects.ContainsKey(childsGO.gameObject.name)) {
					if (childsGO.gameObject.GetComponent<Building>() != null) {
						sceneObjects.Add(childsGO.gameObject.name+savedObjectCount, objectData);
					} else if (childsGO.gameObject.name.ToLower().Contains("pouch")) {
						sceneObjects.Add(childsGO.gameObject.name+savedObjectCount, objectData);
					} else if (childsGO.gameObject.GetComponent<Plant>() != null) {
						sceneObjects.Add(childsGO.gameObject.name+savedObjectCount, objectData);
					} else {
						// Other objects use the bare name, so a second object with the same name
						// is dropped by the check above.
						sceneObjects.Add(childsGO.gameObject.name, objectData);
					}	
				}
			}
		}

		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		SystemDateTimeScene sceneDateTime = null;

		// Reuses the scene's existing stamp or creates one. SaveController later turns this stamp
		// into minusElapsedTime. Each field reads DateTime.Now separately.
		if (Game.current.systemDateTimeScene.ContainsKey(sceneName)) {
			sceneDateTime = Game.current.systemDateTimeScene[sceneName];
			sceneDateTime.logOffSystemTimeYear = System.DateTime.Now.Year;
			sceneDateTime.logOffSystemTimeMonth = System.DateTime.Now.Month;
			sceneDateTime.logOffSystemTimeDay = System.DateTime.Now.Day;
			sceneDateTime.logOffSystemTimeHour = System.DateTime.Now.Hour;
			sceneDateTime.logOffSystemTimeMinute = System.DateTime.Now.Minute;
			sceneDateTime.logOffSystemTimeSecond = System.DateTime.Now.Second; 
		} else {
			sceneDateTime = new SystemDateTimeScene();
			sceneDateTime.logOffSystemTimeYear = System.DateTime.Now.Year;
			sceneDateTime.logOffSystemTimeMonth = System.DateTime.Now.Month;
			sceneDateTime.logOffSystemTimeDay = System.DateTime.Now.Day;
			sceneDateTime.logOffSystemTimeHour = System.DateTime.Now.Hour;
			sceneDateTime.logOffSystemTimeMinute = System.DateTime.Now.Minute;
			sceneDateTime.logOffSystemTimeSecond = System.DateTime.Now.Second; 
			Game.current.systemDateTimeScene.Add(sceneName, sceneDateTime);
		}

		Game.current.character.scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		// Writes Game.current into the first slot of SaveLoad.savedGames, or adds it to the list,
		// and serializes the list to disk.
		SaveLoad.Save ();
		Debug.Log("Saving");

		// The saving image stays visible for three seconds after the write before it is hidden.
		yield return new WaitForSeconds (3);
		_savingImage.SetActive (false);
	}

	/// <summary>
	/// Builds one record from the object's SaveObjectHelper. _produceableEnergySource and
	/// _toProduceItems are assigned by reference, so the record shares those lists with the live
	/// helper. _itemContainerItems is copied item by item into the record's own list.
	/// </summary>
	private SaveObjectData saveObjData(GameObject gameObj) {
		SaveObjectHelper saveObjectHelper = gameObj.GetComponent<SaveObjectHelper>();
		SaveObjectData saveObjectData = new SaveObjectData();
		savedObjectCount++;

		saveObjectData.instanceID = gameObj.GetInstanceID();
		saveObjectData.name = gameObj.name;
		saveObjectData.containerSlots = saveObjectHelper.containerSlots;
		saveObjectData.x = saveObjectHelper.x;
		saveObjectData.y = saveObjectHelper.y;
		saveObjectData.z = saveObjectHelper.z;
		saveObjectData._lastScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		saveObjectData.rotx = saveObjectHelper.rotx;
		saveObjectData.roty = saveObjectHelper.roty;
		saveObjectData.rotz = saveObjectHelper.rotz;
		saveObjectData.wasBuilt = saveObjectHelper.wasBuilt;
		saveObjectData.isGrown = saveObjectHelper.isGrown;
		saveObjectData.localScaleX = saveObjectHelper.localScaleX;
		saveObjectData.localScaleY = saveObjectHelper.localScaleY;
		saveObjectData.localScaleZ = saveObjectHelper.localScaleZ;
		saveObjectData.objectHealth = saveObjectHelper.objectHealth;
		saveObjectData.objectLevel = saveObjectHelper.objectLevel;
		saveObjectData.damageres = saveObjectHelper.damageres;
		saveObjectData._plantTimer = saveObjectHelper._plantTimer;
		saveObjectData._fullPlantTimer = saveObjectHelper._fullPlantTimer;
		saveObjectData._fluidIntakeSize = saveObjectHelper._fluidIntakeSize;
		saveObjectData._produceableEnergySource = saveObjectHelper._produceableEnergySource;
		saveObjectData._toProduceItems = saveObjectHelper._toProduceItems;
		saveObjectData.itemContainerUIName = saveObjectHelper.itemContainerUIName;
		saveObjectData.wasHarvested = saveObjectHelper.wasHarvested;
		saveObjectData._produceID = saveObjectHelper._produceID;

		// A freshly constructed SaveObjectData always has 0 here, so every record is stamped with
		// today's day of month.
		if (saveObjectData.logOffSystemTimeDay == 0) {
			saveObjectData.logOffSystemTimeDay = System.DateTime.Now.Day;
		}

		if (gameObj.GetComponent<ItemID>() != null) {
			saveObjectData.itemID = gameObj.GetComponent<ItemID>().itemID;
		}

		foreach (string itemNameInContainer in saveObjectHelper._itemContainerItems) {
			saveObjectData._itemContainerItems.Add(itemNameInContainer);
		}

		return saveObjectData;
	}

	/// <summary>
	/// Public entry point, also driven by InvokeRepeating from Start.
	/// </summary>
	public void saveGame() {
		if (_firebase.isLoggedInNoUI()) {
			_firebase.writeMoney(Game.current.spaceMoney);
		}		

		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		// Skipped when PlayerMax was not found at Start or the death screen is showing. The money
		// write above still happens in those cases.
		if (!sceneName.Equals("MultiplayerScene") && !sceneName.Equals("Tutorial") && _player != null && !_playerStats._showingDeathScreen) {
			_savingImage.SetActive (true);
			StartCoroutine("save");
		}
	}
}
