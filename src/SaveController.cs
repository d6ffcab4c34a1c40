/*
 * Restores the saved game when a scene loads. Awake loads the save file, sets Game.current, and
 * respawns prefabs for each saved record of the active scene under the environment object. It then
 * reapplies harvest state to objects that have an ItemID and stores the seconds since the scene's
 * last log-off in minusElapsedTime. Before returning, Awake ensures Game.current is not null.
 * Start hides the loading UI after two seconds, and deleteSaves resets the stored game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveController : MonoBehaviour {

	private GameObject enviroment;
	private string raw;
	private GameObject _player;
	public GameObject _loadingUI;

	/// <summary>
	/// Awake runs before any Start in the scene, so Game.current is ready before AutoSave.Start
	/// schedules saving.
	/// </summary>
	private void Awake()
	{
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		// Tutorial returns before anything is loaded. MultiplayerScene skips the loading UI but
		// still loads the file and sets Game.current.
		if (!scene.name.Equals("MultiplayerScene") && !scene.name.Equals("Tutorial")) {
			_loadingUI.SetActive(true);
		}
		else if (scene.name.Equals("Tutorial"))
		{
			return;
		}

		_player = GameObject.Find("PlayerMax");
		enviroment = GameObject.Find ("Enviroment");

		SaveLoad.Load ();

		if (SaveLoad.savedGames.Count > 0)
		{	
			// Every non-null entry becomes Game.current in turn, so the last non-null entry wins.
			foreach (Game g in SaveLoad.savedGames)
			{
				if (g != null)
				{
					Game.current = g;
					Util.updateGameClassObjects();
					// When the first slot is null but a later entry is not, that entry is replaced
					// by a fresh Game.
					if (SaveLoad.savedGames [0] == null) {
						Game.current = new Game ();
					}
					Dictionary<string,SaveObjectData> sceneObjects = new Dictionary<string,SaveObjectData>();
					switch(scene.name)
					{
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

					if (!scene.name.Equals("MultiplayerScene") && !scene.name.Equals("Tutorial"))
					{
						if (sceneObjects.Count > 0) {							
							foreach (KeyValuePair<string, SaveObjectData> kvp in sceneObjects) {
								float spawnX = kvp.Value.x;
								float spawnY = kvp.Value.y;
								float spawnZ = kvp.Value.z;
								Vector3 spawnLocation = new Vector3(spawnX, spawnY, spawnZ);

								float rotx = kvp.Value.rotx;
								float roty = kvp.Value.roty;
								float rotz = kvp.Value.rotz;
								Vector3 spawnRotation = new Vector3(rotx, roty, rotz);

								Vector3 objScale = new Vector3(kvp.Value.localScaleX, kvp.Value.localScaleY, kvp.Value.localScaleZ);

								raw = kvp.Value.name.ToLower();
								// Lowercases the name and cuts it at the first "(", so a record
								// named "Wall(Clone)" is matched as "wall".
								string objRawName = raw.Split (char.Parse ("("))[0];

								//built
								spawnBuiltObjects(objRawName, spawnLocation, spawnRotation, objScale, kvp, GameplayResources.buildableObjects);

								//plants
								spawnBuiltObjects(objRawName, spawnLocation, spawnRotation, objScale, kvp, GameplayResources.plantableObjects);

								//extras
								spawnBuiltObjects(objRawName, spawnLocation, spawnRotation, objScale, kvp, GameplayResources.extras);

								// Scans all current children, including ones just spawned, for an
								// ItemID equal to the record's itemID. For example, an object
								// harvested on day 14 is shown again when loaded on day 15.
								// Because only the day of month is compared, it stays hidden when
								// loaded on day 14 of a later month.
								foreach (Transform child in enviroment.transform) {
									GameObject childsGO = child.gameObject;

									if (childsGO.GetComponent<SaveObjectHelper>() != null) {
										SaveObjectHelper soh = childsGO.GetComponent<SaveObjectHelper>();

										if ((childsGO.GetComponent<ItemID>() != null) && (childsGO.GetComponent<ItemID>().itemID == kvp.Value.itemID)) {
											bool wasHarvested = kvp.Value.wasHarvested;
											soh.wasHarvested = wasHarvested;

											if (wasHarvested) {
												soh.gameObject.SetActive(false);
												if (kvp.Value.logOffSystemTimeDay != 0) {
													if (kvp.Value.logOffSystemTimeDay != System.DateTime.Now.Day) {
														soh.logOffSystemTimeDay = 0;
														soh.wasHarvested = false;
														soh.gameObject.SetActive(true);
													}
												}												
											}
										} 
									}
								}
							}
						}

						string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
						SystemDateTimeScene sdts = null;

						if (Game.current.systemDateTimeScene.ContainsKey(sceneName)) {
							sdts = Game.current.systemDateTimeScene[sceneName];
						}
						else {
							sdts = new SystemDateTimeScene();
						}
						
						// Year 0 means the scene has no stamp yet, so minusElapsedTime keeps its
						// previous value.
						if (sdts.logOffSystemTimeYear > 0)
						{
							System.DateTime savedSystemLogOffTime = 
																new System.DateTime(sdts.logOffSystemTimeYear, 
																sdts.logOffSystemTimeMonth, sdts.logOffSystemTimeDay, 
																sdts.logOffSystemTimeHour, sdts.logOffSystemTimeMinute, sdts.logOffSystemTimeSecond);

							System.DateTime currentLogOffTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 
																System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute,
																System.DateTime.Now.Second);

							// The difference is normally negative because the saved time is
							// earlier. All its components share one sign, so the absolute value of
							// their sum gives the total seconds. For example, saved 10:00:00 and
							// now 11:30:15 on the same day gives -15 - 1800 - 3600 = -5415, which
							// becomes 5415.
							System.TimeSpan diff = savedSystemLogOffTime - currentLogOffTime;

							float sec = diff.Seconds;
							float min = diff.Minutes * 60;
							float hour = diff.Hours * 60 * 60;
							float day = diff.Days * 24 * 60 * 60;

							float elapsedTime = Mathf.Abs(sec + min + hour + day);						
							
							Game.current.minusElapsedTime = elapsedTime;
							Debug.Log("Elapsed TIME ::::::" + elapsedTime);
						}			
					}	
				}
			}
		}

		// Final guard: a null first slot, or no save file at all, leaves a fresh Game as
		// Game.current.
		if (SaveLoad.savedGames.Count > 0) {
			if (SaveLoad.savedGames [0] == null) {
				Game.current = new Game ();
			}
		}
		if (Game.current == null) {
			Game.current = new Game ();
		}
	}

	private void Start()
	{
		StartCoroutine (hideLoading());
	}

	/// <summary>
	/// After two seconds the loading UI is hidden in every scene except MultiplayerScene, where
	/// Awake never showed it.
	/// </summary>
	private IEnumerator hideLoading() {
		yield return new WaitForSeconds(2);
		var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		if (!scene.name.Equals("MultiplayerScene"))
		{
			_loadingUI.SetActive(false);
		}
	}

	/// <summary>
	/// Instantiates the first prefab whose key equals objRawName ignoring case and restores the
	/// record's state onto its SaveObjectHelper. A zero X scale, the default of an unset field,
	/// keeps the prefab's own scale. wasBuilt is always true on the spawned object, whatever the
	/// record held.
	/// </summary>
	private void spawnBuiltObjects(string objRawName, Vector3 spawnLocation, Vector3 spawnRotation, Vector3 objScale,
										KeyValuePair<string, SaveObjectData> kvp, Dictionary<string,GameObject> from) {		
		foreach (KeyValuePair<string,GameObject> prefabEntry in from) {
			if (prefabEntry.Key.ToLower().Equals (objRawName.ToLower ())) {
				GameObject saved = GameObject.Instantiate (prefabEntry.Value, spawnLocation, Quaternion.Euler(spawnRotation));
				if (objScale.x > 0) {
					saved.transform.localScale = objScale;
				}

				SaveObjectHelper soh = saved.GetComponent<SaveObjectHelper>();
				soh.wasBuilt = kvp.Value.wasBuilt;

				soh._plantTimer = kvp.Value._plantTimer;
				soh._fullPlantTimer = kvp.Value._fullPlantTimer;
				soh._fluidIntakeSize = kvp.Value._fluidIntakeSize;
				soh.itemContainerUIName = kvp.Value.itemContainerUIName;
				soh._produceID = kvp.Value._produceID;

				if (saved.GetComponent<SaveObjectHelper> () != null) {
					saved.GetComponent<SaveObjectHelper> ().wasBuilt = true;
				}

				// Parenting to the environment puts the object where the next AutoSave pass
				// collects it.
				saved.transform.parent = enviroment.transform;

				if (kvp.Value._itemContainerItems.Count > 0) {
					foreach (string s in kvp.Value._itemContainerItems) {
						// Each saved item string is looked up as a key of allInventoryGameObjects,
						// and the matching prefab's name is stored. Strings with no matching key
						// are dropped.
						foreach (KeyValuePair<string,GameObject> inventoryEntry in GameplayResources.allInventoryGameObjects) {
							if (inventoryEntry.Key.Equals(s)) {								
								saved.GetComponent<SaveObjectHelper>()._itemContainerItems.Add(inventoryEntry.Value.name);
								break;
							}
						}
					}
				}

				if (kvp.Value._produceableEnergySource.Count > 0) {
					// Assigned by reference, so the spawned helper and the record in Game.current
					// share the list. An empty saved list keeps the prefab's own list.
					saved.GetComponent<SaveObjectHelper>()._produceableEnergySource = kvp.Value._produceableEnergySource;
				}

				if (kvp.Value._toProduceItems.Count > 0) {
					saved.GetComponent<SaveObjectHelper>()._toProduceItems = kvp.Value._toProduceItems;
				}
				break;
			}
		}
	}

	/// <summary>
	/// With the list emptied, SaveLoad.Save creates a new Game, makes it Game.current, and writes a
	/// file holding only that fresh game.
	/// </summary>
	public void deleteSaves() {
		Game.current = null;
		SaveLoad.savedGames.Clear();
		SaveLoad.Save();
	}
}
