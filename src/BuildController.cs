/*
 * Handles placing buildable prefabs. buildObjectWithName spawns a preview copy, Update moves it to
 * where a line from the main camera to _buildStartPosition meets terrain or floor, the move and
 * rotate methods adjust it, and setIsBuilt commits it while cancleUI discards it. State is shared
 * through the static _spawned and _shouldRaycast, which Update reads each frame. _previousBuiltGO
 * lets repeated builds of the same object line up in a row. The flags _cameraToBuildPos and
 * _cameraToStandardPos ease the build camera between two poses.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildController : MonoBehaviour
{
	public Building _currentBuildableObject;

	public GameObject _buildUI;

	public GameObject _gridUI;

	public GameObject _player;

	public Transform _buildStartPosition;

	private GameObject _enviroment;

	/// <summary>
	/// The preview being placed. It is null when nothing is being placed, and then Update moves
	/// nothing.
	/// </summary>
	public static GameObject _spawned;

	private string _toBuildObjectName;

	public Material _selectedMaterial;

	public Material _notAbleToBuildMaterial;

	public Material _startingMaterial;

	/// <summary>
	/// Position of the last committed building in this session. An x of exactly 0 is read as
	/// "none", which is why cancleUI resets it to zero.
	/// </summary>
	private Vector3 _previousBuiltGO;

	public Vector3 _hitTerrain;

	/// <summary>
	/// Name of the single layer that the linecast in Update ignores.
	/// </summary>
	public string layer;

	/// <summary>
	/// When true, Update moves the preview to the linecast hit every frame. Manual moves and
	/// chained spawns turn it off.
	/// </summary>
	public static bool _shouldRaycast;

	public CraftableBuildableInfoUI _craftableBuildableInfoUI;

	public RoofManager _roofManager;

	public GameObject _buildCamera;

	public bool _cameraToBuildPos;

	public bool _cameraToStandardPos;

	public Transform _buildCameraStartPos;

	public Transform _buildCameraBuildPos;

	private void Start()
	{
		_enviroment = GameObject.Find("Enviroment");

		_buildCamera = GameObject.FindGameObjectWithTag("PivotPointMainCamera");
	}

	public void buildObjectWithName(string name)
	{
		// Only one quest building may exist. The lowercase comparison matches the name whatever
		// its case.
		if (name.ToLower().Contains("taskpanel") && Game.current.questBuildingBuilt)
		{
			NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("only.one.quest.building"));
			return;
		}
		_cameraToStandardPos = false;
		_cameraToBuildPos = true;
		_toBuildObjectName = name;
		// Only the first entry whose key equals name is used. If no key matches, nothing spawns,
		// but the camera flags and _toBuildObjectName are still set.
		foreach (KeyValuePair<string, GameObject> buildableObject in GameplayResources.buildableObjects)
		{
			if (!buildableObject.Key.Equals(name))
			{
				continue;
			}
			// Snapping prefabs need the free snap points of buildings that are already built, so
			// those points are shown and their colliders are turned on.
			if (buildableObject.Value.name.Contains("Snap"))
			{
				foreach (SnapCollider snapCollider in Object.FindObjectsOfType<SnapCollider>())
				{
					if (!snapCollider.hasChild && snapCollider._building.GetComponent<SaveObjectHelper>().wasBuilt)
					{
						snapCollider.gameObject.GetComponent<Renderer>().enabled = true;
						foreach (Collider collider in snapCollider.gameObject.GetComponents<Collider>())
						{
							collider.enabled = true;
						}
						snapCollider.enabled = true;
					}
				}
			}
			Vector3 spawnPosition = new Vector3(_buildStartPosition.position.x + buildableObject.Value.GetComponent<Building>().buildOffset.x, _buildStartPosition.position.y + buildableObject.Value.GetComponent<Building>().buildOffset.y, _buildStartPosition.position.z + 2f + buildableObject.Value.GetComponent<Building>().buildOffset.z);
			// After a commit in the same session, the next copy spawns 1.85 units along +x from
			// the last one with follow turned off, so the copies form a row. Otherwise it spawns
			// at the start position plus buildOffset, 2 units further in z, and follows the
			// linecast.
			if (_previousBuiltGO.x != 0f)
			{
				_spawned = Object.Instantiate(buildableObject.Value, new Vector3(_previousBuiltGO.x + 1.85f, _previousBuiltGO.y, _previousBuiltGO.z), buildableObject.Value.transform.rotation);
				_shouldRaycast = false;
			}
			else
			{
				_spawned = Object.Instantiate(buildableObject.Value, spawnPosition, buildableObject.Value.transform.rotation);
				_shouldRaycast = true;
			}
			// Cars stay kinematic while they are a preview, so physics does not move them.
			// setIsBuilt turns this off again.
			if (_spawned.name.Contains("Car"))
			{
				_spawned.GetComponent<Rigidbody>().isKinematic = true;
			}
			InteractMenuController.instance.closeUI();
			_buildUI.SetActive(true);
			_gridUI.SetActive(true);
			_currentBuildableObject = _spawned.GetComponent<Building>();
			// The real material is stored here so that setIsBuilt can put it back after the
			// preview highlight.
			if (_spawned.GetComponent<Renderer>() != null)
			{
				_startingMaterial = _spawned.GetComponent<Renderer>().material;
				_spawned.GetComponent<Renderer>().material = _selectedMaterial;
			}
			break;
		}
	}

	private void Update()
	{
		if (_cameraToBuildPos)
		{
			// Lerp with t = deltaTime covers that fraction of the remaining gap each frame, for
			// example about 1/60 at 60 fps. The camera therefore eases in and never quite arrives.
			// This pose stays on until setIsBuilt or cancleUI clears the flag.
			_buildCamera.transform.position = Vector3.Lerp(_buildCamera.transform.position, _buildCameraBuildPos.transform.position, 1f * Time.deltaTime);
			_buildCamera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		}
		if (_cameraToStandardPos)
		{
			_buildCamera.transform.position = Vector3.Lerp(_buildCamera.transform.position, _buildCameraStartPos.position, 1f * Time.deltaTime);
			_buildCamera.transform.eulerAngles = new Vector3(60f, 0f, 0f);
			// The return move ends once the height drops below 8.03, not at the exact target,
			// because the lerp alone never reaches it.
			if (_buildCamera.transform.position.y < 8.03)
			{
				_cameraToStandardPos = false;
			}
		}
		if (_spawned == null || !_shouldRaycast)
		{
			return;
		}
		// Roofs stay hidden while the preview follows. setIsBuilt and cancleUI turn them back on.
		_roofManager.disableRoofs();
		// The mask has every bit set except the one for the named layer, so the linecast hits
		// every layer but that one. For example, a layer index of 8 gives ~256.
		LayerMask layerMask = 1 << LayerMask.NameToLayer(layer);
		layerMask = ~(int)layerMask;
		Vector3 tPos = new Vector3(_buildStartPosition.position.x,
			_buildStartPosition.position.y,
			_buildStartPosition.position.z);

		Vector3 camPos = Camera.main.transform.position;

		if (Physics.Linecast(camPos, tPos, out RaycastHit hit, layerMask))
		{
			// A hit on anything else leaves the preview where it was. The 0.025 lift places it
			// just above the surface, and the 2 unit z shift matches the spawn offset used in
			// buildObjectWithName.
			if (hit.collider.name.Equals("Terrain") || hit.collider.name.Contains("Floor"))
			{
				_spawned.transform.position = new Vector3(hit.point.x + _spawned.GetComponent<Building>().buildOffset.x,
					hit.point.y + _spawned.GetComponent<Building>().buildOffset.y + 0.025f,
					hit.point.z + 2f + _spawned.GetComponent<Building>().buildOffset.z);
			}
		}

	}

	public void rotateBuildableObject()
	{
		// Rounded, since the angle read back from the rotation can be off by a float error; the
		// comparisons step through 0→90→180→270→0. Unity reads a set value of -90 back as 270,
		// which the last branch handles. Any other angle is left unchanged.
		float angle = Mathf.Round(_spawned.transform.localEulerAngles.y);
		if (angle == 0f)
		{
			angle = 90f;
		}
		else if (angle == 90f)
		{
			angle = 180f;
		}
		else if (angle == 180f)
		{
			angle = -90f;
		}
		else if (angle == 270f)
		{
			angle = 0f;
		}
		// Each icon gets the opposite yaw in local space, which cancels the parent's turn and
		// keeps the icon's world facing unchanged.
		if (_spawned.GetComponent<Building>()._produceIcon != null)
		{
			_spawned.GetComponent<Building>()._produceIcon.transform.localEulerAngles = new Vector3(_spawned.GetComponent<Building>()._produceIcon.transform.eulerAngles.x, -angle, _spawned.GetComponent<Building>()._produceIcon.transform.eulerAngles.z);
		}
		if (_spawned.GetComponent<Building>()._minimapIcon != null)
		{
			_spawned.GetComponent<Building>()._minimapIcon.transform.localEulerAngles = new Vector3(_spawned.GetComponent<Building>()._minimapIcon.transform.eulerAngles.x, -angle, _spawned.GetComponent<Building>()._minimapIcon.transform.eulerAngles.z);
		}
		_spawned.transform.localEulerAngles = new Vector3(_spawned.transform.eulerAngles.x, angle, _spawned.transform.eulerAngles.z);
	}

	public void setIsBuilt()
	{
		// Building's trigger handlers set _notAbleToBuild while the preview overlaps any collider
		// that is not a snap point.
		if (_spawned.GetComponent<Building>()._notAbleToBuild)
		{
			NotificationController.Instance.showNotification("Not able to build here");
			return;
		}
		if (_spawned.GetComponent<Renderer>() != null)
		{
			_spawned.GetComponent<Renderer>().material = _startingMaterial;
		}
		Game.current.character.characterXP += 20;
		if (_spawned.name.Contains("Snap"))
		{
			foreach (SnapCollider snapCollider in Object.FindObjectsOfType<SnapCollider>())
			{
				if (!snapCollider.hasChild && snapCollider._building.GetComponent<SaveObjectHelper>().wasBuilt)
				{
					snapCollider.gameObject.GetComponent<Renderer>().enabled = true;
					foreach (Collider collider in snapCollider.gameObject.GetComponents<Collider>())
					{
						collider.enabled = true;
					}
				}
			}
		}
		if (_spawned.name.Contains("Taskpanel"))
		{
			Game.current.questBuildingBuilt = true;
		}
		if (_spawned.name.Contains("Car"))
		{
			_spawned.GetComponent<Rigidbody>().isKinematic = false;
		}
		// Stored so that the chained spawn in buildObjectWithName can place the next copy beside
		// this one.
		_previousBuiltGO = _spawned.transform.position;
		_spawned.transform.SetParent(_enviroment.transform, worldPositionStays: true);
		_spawned.GetComponent<Building>().setIsBuild();
		ShipShopController shipShop = _spawned.GetComponent<ShipShopController>();
		if (shipShop != null)
		{
			shipShop.spawnLandingZone();
		}
		// _currentBuildableObject is cleared before cancleUI can run below, so cancleUI does not
		// destroy the building that was just placed.
		_spawned = null;
		_currentBuildableObject = null;
		_roofManager.enableRoofs();
		_cameraToBuildPos = false;
		_cameraToStandardPos = true;
		// Each resource is removed one unit at a time, as many times as the recipe amount
		// requires.
		foreach (KeyValuePair<GameObject, int> item in _craftableBuildableInfoUI._resourcesForBuilding)
		{
			for (int i = 0; i < item.Value; i++)
			{
				_player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventory(item.Key);
			}
		}
		_craftableBuildableInfoUI.countHasAllResAgain(_toBuildObjectName);
		// If the inventory still covers another copy, a new preview spawns at once (never a second
		// quest building); otherwise build mode closes.
		if (_craftableBuildableInfoUI._hasAllRes.Count == _craftableBuildableInfoUI._resourcesForBuilding.Count && !_toBuildObjectName.ToLower().Contains("taskpanel"))
		{
			buildObjectWithName(_toBuildObjectName);
			NotificationController.Instance.showNotification("You can build more of this same object if you wish");
		}
		else
		{
			cancleUI();
		}
	}

	/// <summary>
	/// Resets all placement state. The preview is destroyed only if it was not committed, because
	/// setIsBuilt clears _currentBuildableObject first. Zeroing _previousBuiltGO makes the next
	/// session spawn at the start position with follow turned on.
	/// </summary>
	public void cancleUI()
	{
		_spawned = null;
		_shouldRaycast = false;
		_cameraToBuildPos = false;
		_cameraToStandardPos = true;
		_previousBuiltGO = new Vector3(0f, 0f, 0f);
		_toBuildObjectName = string.Empty;
		if (_currentBuildableObject != null)
		{
			Object.Destroy(_currentBuildableObject.gameObject);
		}
		_buildUI.SetActive(value: false);
		_gridUI.SetActive(value: false);
		// Every snap point is hidden here, not only the free ones on built buildings that
		// buildObjectWithName showed.
		foreach (SnapCollider snapCollider in Object.FindObjectsOfType<SnapCollider>())
		{
			snapCollider.gameObject.GetComponent<MeshRenderer>().enabled = false;
			foreach (Collider collider in snapCollider.gameObject.GetComponents<Collider>())
			{
				collider.enabled = false;
			}
			snapCollider.enabled = false;
		}
		_roofManager.enableRoofs();
	}

	/// <summary>
	/// Each nudge moves the preview 0.05 units and turns follow off, so Update does not pull the
	/// preview back to the linecast hit. moveUp and moveDown change z, not height.
	/// </summary>
	public void moveLeft()
	{
		_shouldRaycast = false;
		Vector3 position = new Vector3(_currentBuildableObject.transform.position.x - 0.05f, _currentBuildableObject.transform.position.y, _currentBuildableObject.transform.position.z);
		_currentBuildableObject.transform.position = position;
	}

	public void moveRight()
	{
		_shouldRaycast = false;
		Vector3 position = new Vector3(_currentBuildableObject.transform.position.x + 0.05f, _currentBuildableObject.transform.position.y, _currentBuildableObject.transform.position.z);
		_currentBuildableObject.transform.position = position;
	}

	public void moveUp()
	{
		_shouldRaycast = false;
		Vector3 position = new Vector3(_currentBuildableObject.transform.position.x, _currentBuildableObject.transform.position.y, _currentBuildableObject.transform.position.z + 0.05f);
		_currentBuildableObject.transform.position = position;
	}

	public void moveDown()
	{
		_shouldRaycast = false;
		Vector3 position = new Vector3(_currentBuildableObject.transform.position.x, _currentBuildableObject.transform.position.y, _currentBuildableObject.transform.position.z - 0.05f);
		_currentBuildableObject.transform.position = position;
	}
}
