/*
 * Drives the player character: it places the character when the scene starts, moves it from an
 * on-screen joystick every frame, tracks one targeted world object and one pickup candidate, and
 * turns pickups into inventory entries. Start takes the position from a spawn beacon or from the
 * saved coordinates in Game.current.character, and LateUpdate writes the position back there each
 * frame. setTargetObject fills _targetableObject, _targetTransform and selectWO, and LateUpdate
 * reads them to face the target and to drop it at 7 units or more. The trigger callbacks fill
 * _pickupObject, which pickUpItem uses and then clears. During a pickup _canMove stays false until
 * the canMove coroutine restores it 1.1 seconds later, and touching triggers named Snap or Floor
 * hides roofs through RoofManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class PlayerControllerManager : MonoBehaviour
{
    private CharacterController _characterController;
    private Animator _anim;
    private Transform _mainCameraTransform;
    private Transform _transform;
    private AudioSource _audioS;
    /// <summary>
    /// Scales the whole per-frame movement vector, gravity included, before it is passed to
    /// CharacterController.Move.
    /// </summary>
    public float _movementSpeed;
    /// <summary>
    /// Currently targeted object, null when nothing is targeted; only setTargetObject sets it, and
    /// range loss or a pickup clears it.
    /// </summary>
    private GameObject _targetableObject;
    public bool _isTargeting;
    public RayGun _rayGun;
    /// <summary>
    /// World point the player faces while targeting: the object's shooting point, its position, or
    /// one unit above a shop. It is reset to the origin when the target is dropped.
    /// </summary>
    private Vector3 _targetTransform;
    /// <summary>
    /// Pickup candidate set by the trigger callbacks; pickUpItem reads it and sets it to null
    /// except on its early returns.
    /// </summary>
    public GameObject _pickupObject;
    public PlayerInventory _playerInventory;
    public AudioClip _pickUpSound;
    public ItemPickUpUI _itempickupUI;
    /// <summary>
    /// Grounded walking time; each time it reaches 0.5 seconds a footstep plays and the time
    /// restarts from 0.
    /// </summary>
    private float _walkTime;
    public Transform _charTransform;
    /// <summary>
    /// False while the pickup animation runs; LateUpdate skips joystick movement until the canMove
    /// coroutine sets it back.
    /// </summary>
    private bool _canMove = true;
    private RoofManager _roofManager;
    /// <summary>
    /// Makes disableRoofs and enableRoofs run once per change rather than on every trigger
    /// callback.
    /// </summary>
    private bool _roofsDisabled;
    public GameObject _interactButton;
	public GameObject _interactButtonInner;
    public GameObject _mainCameraGo;
    /// <summary>
    /// SelectableWorldObject of the last object passed to setTargetObject; LateUpdate reads its
    /// shooting point to refresh the target point.
    /// </summary>
    private SelectableWorldObject selectWO;

    // Use this for initialization
    void Start()
    {
        // The camera aspect comes from the screen size read here, before SetResolution is called.
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        Screen.SetResolution(Game.current.resolutionX, Game.current.resoulutionY, true);
        Camera.main.aspect = screenWidth / screenHeight;
        // Requires a scene object named _GeneralScripts that carries a RoofManager; the trigger
        // callbacks call it.
        _roofManager = GameObject.Find("_GeneralScripts").GetComponent<RoofManager>();
        _anim = GetComponentInChildren<Animator>();
        _characterController = GetComponent<CharacterController>();
        _audioS = GetComponent<AudioSource>();
        _mainCameraTransform = Camera.main.GetComponent<Transform>();
        _transform = GetComponent<Transform>();


        // A pending spawn-point request from WorldMapController takes priority over the saved
        // position. The flag is cleared only when a SpawnBeacon exists, so with no beacon it stays
        // set and the saved position is skipped as well.
        if (WorldMapController._checkSpawnPoint)
        {
            SpawnBeacon beacon = FindObjectOfType<SpawnBeacon>();
            if(beacon != null)
            {
                // Places the player 2 units above the beacon, for example a beacon at (10, 0, 5)
                // gives (10, 2, 5). The camera object is moved to the same point.
                Vector3 spawnPosition = new Vector3(beacon.transform.position.x,beacon.transform.position.y+2f,beacon.transform.position.z);
                transform.position = spawnPosition;
                _mainCameraGo.transform.position = spawnPosition;
                WorldMapController._checkSpawnPoint = false;
            }
            
        }
        else if (Game.current.character.scene.Equals(SceneManager.GetActiveScene().name) && Game.current.character.x > 0)
        {
            // Saved coordinates apply only when they were saved in this scene and x is above 0. A
            // saved x of 0 or less leaves the player where the scene placed it.
            transform.position = new Vector3(Game.current.character.x, Game.current.character.y, Game.current.character.z);
            _mainCameraGo.transform.position = new Vector3(Game.current.character.x, Game.current.character.y, Game.current.character.z);
        }
        _playerInventory.countInvItems();

    }

    /// <summary>
    /// Feeds the strafe blend parameters: raw stick values while targeting, or (0, 0) when the
    /// stick is idle.
    /// </summary>
    private void move(float x, float y)
    {
        _anim.SetFloat("VelocityX", x);
        _anim.SetFloat("VelocityY", y);
    }

    void LateUpdate()
    {
        // Stores the position every frame so the saved character coordinates follow the player.
        if (Game.current != null)
        {
            Game.current.character.x = transform.position.x;
            Game.current.character.y = transform.position.y;
            Game.current.character.z = transform.position.z;
        }
        // While the player is in a car, movement, targeting and the range check all pause.
        if (!Game.current.isInCar)
        {
            if (_canMove)
            {
                if (CnControls.SimpleJoystick.isDraging)
                {
                    // Stick x and y form a camera-space vector with z set to 0.
                    Vector3 stickInput = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"));
                    Vector3 moveDirection = Vector3.zero;

                    // Inputs with a squared magnitude of 0.001 or less, about 0.03 of stick
                    // travel, leave moveDirection at zero so the character does not turn.
                    if (stickInput.sqrMagnitude > 0.001f)
                    {
                        // Clears a pickUp trigger the animator has not yet consumed, so walking
                        // cancels a pickup that has not started.
                        _anim.ResetTrigger("pickUp");
                        _anim.SetBool("blend", false);
                        _anim.SetBool("isWalking", true);
                        // Turns the stick into a world direction by the camera's orientation,
                        // flattens it to the ground plane and normalizes it. Speed therefore does
                        // not depend on how far the stick is pushed or on the camera pitch.
                        moveDirection = _mainCameraTransform.TransformDirection(stickInput);
                        moveDirection.y = 0;
                        moveDirection.Normalize();
                        _transform.forward = moveDirection;
                        if (_characterController.isGrounded)
                        {
                            if (stickInput.sqrMagnitude > 0.001f)
                            {
                                _walkTime += Time.deltaTime;
                                // A footstep plays every 0.5 seconds of grounded walking, with the
                                // pitch varied between 0.8 and 1.1.
                                if (_walkTime >= 0.5f)
                                {
                                    _walkTime = 0;
                                    _audioS.pitch = Random.Range(0.8f, 1.1f);
                                    _audioS.Play();
                                }
                            }
                        }
                    }
                    // Gravity is added before scaling, so it is multiplied by _movementSpeed as
                    // well. For example, a speed of 5 with gravity of -9.81 pushes down about 49
                    // units per second.
                    moveDirection += Physics.gravity;
                    _characterController.Move(moveDirection * _movementSpeed * Time.deltaTime);
                    // When the target is focusable, the blended strafe animation replaces walking
                    // and the character turns to the target point. This overrides the travel
                    // facing set above.
                    if (_targetableObject != null && _isTargeting)
                    {
                        SelectableWorldObject selectWO = _targetableObject.GetComponent<SelectableWorldObject>();
                        if (selectWO != null && selectWO._shouldFocus)
                        {
                            _anim.SetBool("isWalking",false);
                            _anim.SetBool("blend",true);
                            move(stickInput.x, stickInput.y);
                            _transform.LookAt(_targetTransform);
                        }
                    }
                }
                else
                {
                    // Idle stick: walking stops and the blend parameters go to zero.
                    _anim.SetBool("isWalking",false);
                    move(0, 0);
                }
            }
            // The range check still runs while _canMove is false.
            if (_targetableObject != null)
            {
                // Distance is measured to the stored point before that point is refreshed from the
                // shooting point below.
                Vector3 targetPosition = new Vector3(_targetTransform.x, _targetTransform.y, _targetTransform.z);
                Vector3 playerPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                float dist = Vector3.Distance(playerPosition, targetPosition);
                // The target point follows the shooting point of the object from setTargetObject
                // each frame, so a moving target keeps being tracked.
                if(selectWO._shootingPoint != null){
                    _targetTransform = new Vector3(selectWO._shootingPoint.position.x,selectWO._shootingPoint.position.y,selectWO._shootingPoint.position.z);
                }
                // At 7 units or more the target is dropped: it is deselected, its point goes back
                // to the origin, the reference is cleared and the interaction menu closes.
                if (dist >= 7)
                {
                    _targetableObject.GetComponent<SelectableWorldObject>().deSelectObject();
                    _isTargeting = false;
                    _targetTransform = new Vector3(0,0,0);
                    _targetableObject = null;
                    InteractMenuController.instance.closeUI();
                }
            }
            else
            {
                // With no target the flag is forced off, so it never stays true with a null
                // object.
                _isTargeting = false;
            }
        }
    }

    public void shootLaser()
    {
        // Fires the ray gun with a null target, which shootAt passes on to the new bolt.
        _rayGun.shootAt(null);
    }

    public void takeDamage(int damage)
    {
        // Adds the amount exactly as given, so a negative value lowers HP. PlayerStats shows the
        // death screen once HP is 0 or less.
        Game.current.character.characterHP += damage;
    }

    /// <summary>
    /// Handles a pickup press on the current candidate. When every slot is taken, the item is
    /// refused unless it can stack. Any target is then dropped, and the pickup proceeds only in one
    /// of three animator states while movement is allowed. The early returns leave _pickupObject
    /// set.
    /// </summary>
    public void pickUpItem()
    {

        if (_pickupObject != null)
        {
            //check if there is an open slot
            if (PlayerInventory._slotsTaken >= _playerInventory._inventorySlots)
            {
                //check if items stacks in inventory
                string foundItem = string.Empty;
                // Finds the catalogue key of the first entry whose InventoryItem ID equals the
                // pickup's ID.
                foreach (KeyValuePair<string, GameObject> item in GameplayResources.allInventoryGameObjects)
                {
                    if (item.Value.GetComponent<InventoryItem>() != null && _pickupObject.GetComponent<InventoryItem>() != null && item.Value.GetComponent<InventoryItem>()._inventoryItemID.Equals(_pickupObject.GetComponent<InventoryItem>()._inventoryItemID))
                    {
                        foundItem = item.Key;
                        break;
                    }
                }
                // Stacking is possible only when the player already holds that key. Otherwise a
                // full inventory refuses the pickup with a notification.
                if (Game.current.inventoryItems.Contains(foundItem))
                {
                    //array of count of items
                    Dictionary<string, int> inventoryCountArray = new Dictionary<string, int>();

                    // Counts the entries in the saved list per key, for example [a, b, a] gives
                    // a=2 and b=1.
                    foreach (string inventoryItem in Game.current.inventoryItems)
                    {
                        if (inventoryCountArray.ContainsKey(inventoryItem))
                        {
                            inventoryCountArray[inventoryItem] = inventoryCountArray[inventoryItem] + 1;
                        }
                        else
                        {
                            inventoryCountArray.Add(inventoryItem, 1);
                        }
                    }
                    foreach (KeyValuePair<string, GameObject> item in GameplayResources.allInventoryGameObjects)
                    {
                        if (item.Key.Equals(foundItem))
                        {
                            InventoryItem tmpInvItem = item.Value.GetComponent<InventoryItem>();
                            // Stack room check. Example: max stack 10 with 20 held gives 2 full
                            // stacks and remainder 0, so every stack is full and the pickup is
                            // refused; with 23 held the remainder is 3 and it goes ahead. A count
                            // under one full stack gives 0 full stacks and is allowed.
                            int fullStacks = inventoryCountArray[foundItem] / tmpInvItem._itemMaxStack;
                            if (fullStacks == 0)
                            {

                            }
                            else
                            {
                                int itemsInFullStacks = fullStacks * tmpInvItem._itemMaxStack;
                                int remainder = inventoryCountArray[foundItem] - itemsInFullStacks;
                                if (remainder == 0)
                                {
                                    NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("inventory.full.label"));
                                    return;
                                }
                            }
                            // Stops at the matching catalogue entry and lets the pickup continue
                            // below.
                            break;
                        }
                    }
                }
                else
                {
                    NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("inventory.full.label"));
                    return;
                }
            }
            // Picking something up drops any current target and closes its interaction menu.
            if (_targetableObject != null)
            {
                _targetableObject.GetComponent<SelectableWorldObject>().deSelectObject();
                _isTargeting = false;
                _targetTransform = new Vector3(0,0,0);
                _targetableObject = null;
                InteractMenuController.instance.closeUI();
            }
            // The pickup runs only when layer 0's current state matches one of three full-path
            // hashes. In any other state nothing is taken, but the candidate is still cleared
            // below.
            if (_anim.GetCurrentAnimatorStateInfo(0).fullPathHash == -740709447 || _anim.GetCurrentAnimatorStateInfo(0).fullPathHash == -178524345 || _anim.GetCurrentAnimatorStateInfo(0).fullPathHash == 1201038995)
            {
                // While an earlier pickup is still locking movement, the press only clears the
                // candidate.
                if (_canMove)
                {
                    _audioS.PlayOneShot(_pickUpSound, 0.2f);
                    _anim.SetBool("isWalking", false);
                    _anim.SetTrigger("pickUp");
                    // Locks movement; the canMove coroutine unlocks it 1.1 seconds later.
                    _canMove = false;
                    StartCoroutine(canMove());
                    if (_pickupObject != null)
                    {
                        string pickupName = _pickupObject.name;
                        // Instantiated objects carry a (Clone) suffix, which is removed so the
                        // name matches catalogue keys, for example Rock(Clone) becomes Rock.
                        if (_pickupObject.name.Contains("(Clone)"))
                        {
                            pickupName = _pickupObject.name.Replace("(Clone)", string.Empty);
                        }
                        if (_pickupObject.GetComponent<Plant>() != null)
                        {
                            // Plants below stage 2 cannot be harvested. The method returns after
                            // the sound and animation have started, leaving the candidate set and
                            // the counts unrefreshed.
                            if (_pickupObject.GetComponent<Plant>()._plantStage < 2)
                            {
                                return;
                            }
                            else
                            {
                                // A ripe plant is removed from the building that produces it.
                                _pickupObject.GetComponent<Plant>()._producableBuilding.removePlant();
                            }
                        }
                        if (_pickupObject.GetComponent<ItemContainer>() != null)
                        {
                            // A container opens the shop interaction menu and still goes on to the
                            // catalogue match below.
                            InteractMenuController.instance.showInteractMenuShipShop(_pickupObject);
                        }
                        if (_pickupObject.GetComponent<SaveObjectHelper>() != null && !_pickupObject.name.ToLower().Contains("pouch"))
                        {
                            // Marks the object as harvested for saving, except when its name
                            // contains pouch.
                            _pickupObject.GetComponent<SaveObjectHelper>().wasHarvested = true;
                        }

                        foreach (KeyValuePair<string, GameObject> item in GameplayResources.allInventoryGameObjects)
                        {
                            // The first catalogue key contained in the cleaned name decides the
                            // pickup, so a key that is only part of a longer name also matches.
                            if (pickupName.Contains(item.Key))
                            {

                                // Through destroyPickUp, the object is hidden 0.5 seconds later
                                // together with the interact button.
                                StartCoroutine(destroyPickUp(_pickupObject));
                                InventoryItem tmpItemF = null;
                                // For a plant, the item granted is the produce whose PlantProduce
                                // ID matches the plant's produce ID. The first produce entry
                                // without a PlantProduce instead yields the plant's own
                                // InventoryItem. Any other object grants its own InventoryItem.
                                if (_pickupObject.GetComponent<Plant>() != null)
                                {
                                    Plant tmpPlant = _pickupObject.GetComponent<Plant>();
                                    if (tmpPlant._produce.Length > 0)
                                    {
                                        foreach (GameObject produceObject in tmpPlant._produce)
                                        {
                                            if (produceObject.GetComponent<PlantProduce>() != null)
                                            {
                                                if (produceObject.GetComponent<PlantProduce>()._produceID.Equals(tmpPlant._produceID))
                                                {
                                                    tmpItemF = produceObject.GetComponent<InventoryItem>();
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                tmpItemF = tmpPlant.GetComponent<InventoryItem>();
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    tmpItemF = _pickupObject.GetComponent<InventoryItem>();
                                }

                                if (tmpItemF != null)
                                {
                                    // Shows the granted item's localized name and icon; the item
                                    // needs a TranslationItem component.
                                    _itempickupUI.showItemPickUI(TranslationManager.instance.getSingleLocalizedValueForKey(tmpItemF.gameObject.GetComponent<TranslationItem>().translationKey), tmpItemF._inventroyUI);
                                }
                                // Adds the catalogue object with the same item ID to the
                                // inventory, not the picked-up object itself.
                                foreach (KeyValuePair<string, GameObject> itemFr in GameplayResources.allInventoryGameObjects)
                                {
                                    if (tmpItemF != null && itemFr.Value.GetComponent<InventoryItem>() != null && tmpItemF._inventoryItemID.Equals(itemFr.Value.GetComponent<InventoryItem>()._inventoryItemID))
                                    {
                                        _playerInventory.addObjectToInventory(itemFr.Value);
                                        break;
                                    }
                                }

                                // Each completed pickup gives 5 XP; PlayerStats handles any
                                // level-up.
                                Game.current.character.characterXP += 5;
                                break;
                            }

                        }
                    }

                }
            }
            // Refreshes the slot counts and clears the candidate, even when the animator-state
            // check skipped the pickup.
            _playerInventory.countInvItems();
            _pickupObject = null;
        }

    }

    private IEnumerator canMove()
    {
        yield return new WaitForSeconds(1.1f);
        _canMove = true;
    }

    private IEnumerator destroyPickUp(GameObject pickupObject)
    {
        yield return new WaitForSeconds(.5f);
        // Deactivates the object instead of destroying it, then hides both images of the interact
        // button.
        pickupObject.SetActive(false);
        _interactButton.GetComponent<Image>().enabled = false;
        _interactButtonInner.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Only objects with a SelectableWorldObject become targets; any other object is ignored. The
    /// previous target is deselected before the new one is selected and its facing point set.
    /// </summary>
    public void setTargetObject(GameObject go)
    {
        selectWO = go.GetComponent<SelectableWorldObject>();
        if (selectWO != null)
        {
            if (_targetableObject != null)
            {
                _targetableObject.GetComponent<SelectableWorldObject>().deSelectObject();
            }
            selectWO.selectObject();

            _isTargeting = true;
            _targetableObject = go;
            if (go.name.Contains("Shop"))
            {
                // A shop is aimed at one unit above its pivot and deselected again at once. It
                // gets no distance check and no LookAt.
                _targetTransform = new Vector3(_targetableObject.transform.position.x, _targetableObject.transform.position.y + 1f, _targetableObject.transform.position.z);
                selectWO.deSelectObject();
            }
            else
            {   
                if(selectWO._shootingPoint != null){
                    _targetTransform = new Vector3(selectWO._shootingPoint.position.x,selectWO._shootingPoint.position.y,selectWO._shootingPoint.position.z);
                }else{
                    // Without a shooting point, the point takes the object's x and z but keeps the
                    // y of the previous target point, which is 0 after a reset.
                    _targetTransform = new Vector3(_targetableObject.transform.position.x, _targetTransform.y, _targetableObject.transform.position.z);
                }                Vector3 targetPosition = new Vector3(_targetTransform.x, _targetTransform.y, _targetTransform.z);
                Vector3 playerPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                float dist = Vector3.Distance(playerPosition, targetPosition);
                // The player turns only within 7 units. Beyond that the object stays targeted with
                // an out-of-range notice, and LateUpdate drops it on its next range check.
                if (dist <= 7)
                {
                    _transform.LookAt(_targetTransform);
                }
                else
                {
                    NotificationController.Instance.showNotification("Object out of range.");
                }
            }
            // Forces the pitch to 3 degrees and keeps yaw and roll, replacing whatever pitch
            // LookAt produced.
            _transform.eulerAngles = new Vector3(3, transform.eulerAngles.y, transform.eulerAngles.z);
        }
    }

    private void OnTriggerEnter(Collider other)
    {

        TriggerEnterSelectObject tmpPickUp = other.GetComponent<TriggerEnterSelectObject>();
        // A new candidate is taken only when none is held; OnTriggerStay then overwrites it with
        // whichever trigger reports last.
        if (tmpPickUp != null && _pickupObject == null)
        {
            tmpPickUp.selectObject();
            _pickupObject = other.gameObject;
        }
        if (other.GetComponent<DoorOpen>() != null)
        {
            // Doors open on entry and close again in OnTriggerExit.
            other.GetComponent<DoorOpen>().open();
        }
        // Roofs stay hidden while the player is inside any trigger named Snap or Floor.
        if (other.gameObject.name.Contains("Snap") || other.gameObject.name.Contains("Floor"))
        {
            if (!_roofsDisabled)
            {
                _roofManager.disableRoofs();
                _roofsDisabled = true;
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        TriggerEnterSelectObject tmpPickUp = other.GetComponent<TriggerEnterSelectObject>();
        // Sets the candidate again every physics step while the player overlaps it, including
        // after pickUpItem has cleared it.
        if (tmpPickUp != null)
        {
            tmpPickUp.selectObject();
            _pickupObject = other.gameObject;
        }
        // Hides the roofs again when leaving one floor piece re-enabled them while the player
        // still overlaps another.
        if (other.gameObject.name.Contains("Snap") || other.gameObject.name.Contains("Floor"))
        {
            if (!_roofsDisabled)
            {
                _roofManager.disableRoofs();
                _roofsDisabled = true;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        TriggerEnterSelectObject tmpPickUp = other.GetComponent<TriggerEnterSelectObject>();
        // Leaving any pickup trigger clears the candidate, even when the held candidate is a
        // different object.
        if (tmpPickUp != null)
        {
            tmpPickUp.deSelectObject();
            _pickupObject = null;
        }
        if (other.GetComponent<DoorOpen>() != null)
        {
            other.GetComponent<DoorOpen>().close();
        }
        if (other.gameObject.name.Contains("Snap") || other.gameObject.name.Contains("Floor"))
        {
            if (_roofsDisabled)
            {
                _roofManager.enableRoofs();
                _roofsDisabled = false;
            }
        }
    }
}
