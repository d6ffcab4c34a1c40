/*
 * Runs one production building: a queue of item IDs in the SaveObjectHelper is worked off one at a
 * time by a countdown in FixedUpdate, while a liquid tank drains and production halts once it is
 * empty. Start restores the saved timer and tank level and turns Game.current.minusElapsedTime
 * into progress, limited by the fluid left. An item may be grown as a Plant object whose stage
 * follows the timer. timeGotZero marks the produce ready, and resetItemCount or removePlant must
 * then be called to pop the queue and let counting resume. The timer is copied into _plantTimer on
 * every change so a save catches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ProducableBuilding : MonoBehaviour, IPointerClickHandler
{
    //sprites
    public Sprite _intakeSlotImg;
    /// <summary>
    /// Shown above the building once produce is ready; its sprite is the first queued item's
    /// inventory image.
    /// </summary>
    public SpriteRenderer _produceFloatingIcon;
    //translation keys intakeSlots
    public string _intakeSlotTranslationKey;
    public string _rawResourceSlotTranslationKey;
    public string _produceSlotTranslationKey;
    public string _intakeSlot;
    public string _rawResourceSlot;
    public string _produceSlot;
   
    //references
    public LiquidContainer _liquidContainer;
    public SaveObjectHelper _saveObjHelper;
    public GameObject _produce;
    /// <summary>
    /// Seconds left for the current item; counts down in FixedUpdate and is copied to _plantTimer.
    /// </summary>
    public float _timeToFinishProduce;
    /// <summary>
    /// Duration captured in Start before any saved timer replaces it; timeGotZero restores it when
    /// no plant is present.
    /// </summary>
    float _timeToFinishStart;
    public bool _startCount;
    GameObject _player;
    GameObject _env;
    public Transform _plantSpawn;
    public GameObject _currentPlant;
    /// <summary>
    /// Timer value at which a plant switches to stage 1, half of its total time.
    /// </summary>
    public float _halfTime;
    bool _halfTimeSet;
    public string[] _toProduceInventoryIDs;
    /// <summary>
    /// Set when the timer ran out; while true, FixedUpdate stops counting until resetItemCount
    /// clears it.
    /// </summary>
    public bool _canPickUpProduce;

    //set active while producing
    bool _areEffectsActive;
    public GameObject _effectsWhenProducing;
    public Animator[] _animatorsToEnable;

    /// <summary>
    /// Up to three of these are shown in Start, one per queued item.
    /// </summary>
    public GameObject[] _animals;

    //gets removed whenever produce is taken out
    public void resetItemCount(bool shouldRemove)
    {
        // Drops the first queued produce and reloads the timer from the next queued item, if any.
        if (shouldRemove)
        {
            _saveObjHelper._toProduceItems.RemoveAt(0);
            if (_saveObjHelper._toProduceItems.Count > 0)
            {
                _timeToFinishProduce = GameplayResources.allInventoryGameObjects[_saveObjHelper._toProduceItems[0]].GetComponent<InventoryItem>()._timeTofinishItem;
                _saveObjHelper._plantTimer = _timeToFinishProduce;
            }
        }

        // Clearing the flag lets FixedUpdate resume counting for the next queued item.
        _canPickUpProduce = false;
    }

    public void updateTime()
    {
        // Needs an open ProducableBuildingInfoUI whose produce slot holds an InventoryItem as its
        // first child; the timer restarts from that item's full time.
        ProducableBuildingInfoUI interactUI = FindObjectOfType<ProducableBuildingInfoUI>();

        _timeToFinishProduce = interactUI._produceSlot.transform.GetChild(0).GetComponent<InventoryItem>()._timeTofinishItem;
        _saveObjHelper._plantTimer = _timeToFinishProduce;
    }

    public bool _interactable = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_interactable)
        {
            // Passes the object the raycast hit, not this building's own object.
            InteractMenuController.instance.showInteractMenuProducableBuildingInfo(eventData.pointerCurrentRaycast.gameObject);
        }
    }

    private void Start()
    {

        _env = GameObject.Find("Enviroment");
        // Kept before the saved timer replaces _timeToFinishProduce, so it holds the full duration
        // set on the component.
        _timeToFinishStart = _timeToFinishProduce;
        _player = GameObject.Find("PlayerMax");
        _liquidContainer = GetComponentInChildren<LiquidContainer>();
        _saveObjHelper = GetComponent<SaveObjectHelper>();

        // A saved timer of zero is read as nothing saved.
        if (_saveObjHelper._plantTimer != 0)
        {
            _timeToFinishProduce = _saveObjHelper._plantTimer;
        }

        if (_saveObjHelper._fluidIntakeSize > 0)
        {
            // Offline progress takes one drain step per 300 s away and 0.01 of the tank per step,
            // the same rate lowerEnergy applies live; 3000 s away gives 3000/150/2 = 10 steps, so
            // 0.1 fluid is used.
            float drainSteps = Game.current.minusElapsedTime / 150 / 2; // 2 is the efficiency
            float fluidIntakeSizeSimple = _saveObjHelper._fluidIntakeSize;
            float fluidUsed = (Mathf.Round(drainSteps) * 0.01f);

            // With enough fluid, all of the time away counts as progress; the timer may go
            // negative here and is clamped below.
            if (fluidIntakeSizeSimple > fluidUsed)
            {
                _saveObjHelper._fluidIntakeSize -= fluidUsed;
                _timeToFinishProduce -= Game.current.minusElapsedTime;
                _saveObjHelper._plantTimer -= Game.current.minusElapsedTime;
            }
            else
            {
                // Otherwise only the remaining fluid converts to progress, at the same rate. A level
                // of 0.5 gives 0.5*100*150*2 = 15000 s, and the tank is emptied.
                float fluidIntakeSizeSecond = _saveObjHelper._fluidIntakeSize * 100 * 150 * 2;
                _saveObjHelper._fluidIntakeSize = 0;
                _liquidContainer.gameObject.transform.localScale = new Vector3(1, 0, 1);
                _timeToFinishProduce -= fluidIntakeSizeSecond;
                _saveObjHelper._plantTimer -= fluidIntakeSizeSecond;

                if (_timeToFinishProduce < 0)
                {
                    _timeToFinishProduce = 0;
                }

                if (_saveObjHelper._plantTimer < 0)
                {
                    _saveObjHelper._plantTimer = 0;
                }

            }
        }

        // Clamp, since full offline progress can overshoot the remaining time.
        if (_timeToFinishProduce < 0)
        {
            _timeToFinishProduce = 0;
            _saveObjHelper._plantTimer = 0;
        }

        

        // Tank height shows the fill level. A tank with nothing saved keeps its starting level; one
        // emptied while away was set empty above.
        if (_saveObjHelper._fluidIntakeSize != 0)
        {
            _liquidContainer.gameObject.transform.localScale = new Vector3(1, _saveObjHelper._fluidIntakeSize, 1);
        }

        _startCount = true;

        // Finished while away: produce is ready at once and any plant shows its grown stage.
        if (_timeToFinishProduce <= 0)
        {

            _canPickUpProduce = true;
            setPlantStage(2);
        }

        // A queue length of 1, 2, or 3 and more shows the first one, two, or three animals.
        if (_animals.Length > 0 && _saveObjHelper._toProduceItems.Count > 0)
        {
            _animals[0].SetActive(true);
        }

        if (_animals.Length > 0 && _saveObjHelper._toProduceItems.Count > 1)
        {
            _animals[1].SetActive(true);
        }

        if (_animals.Length > 0 && _saveObjHelper._toProduceItems.Count > 2)
        {
            _animals[2].SetActive(true);
        }

        if (_saveObjHelper._toProduceItems.Count > 0)
        {
            // Linear search for the first queued ID; the icon gets its sprite but stays hidden
            // until produce is ready.
            foreach (KeyValuePair<string, GameObject> pair in GameplayResources.allInventoryGameObjects)
            {
                if (pair.Key.Equals(_saveObjHelper._toProduceItems[0]))
                {
                    _produceFloatingIcon.sprite = pair.Value.GetComponent<InventoryItem>()._inventroyUI;
                    if (_canPickUpProduce)
                    {
                        _produceFloatingIcon.gameObject.SetActive(true);
                    }
                    
                    break;
                }
            }
        }

      
    }

    /// <summary>
    /// The _areEffectsActive flag makes this method and setProduceEffectsNotActive act only on a
    /// change of state, though FixedUpdate calls them every step.
    /// </summary>
    void setProduceEffectsActive()
    {
        if (!_areEffectsActive)
        {
            if(_effectsWhenProducing != null)
            {
                _effectsWhenProducing.SetActive(true);
            }

            if(_animatorsToEnable.Length > 0)
            {
                foreach (Animator animSt in _animatorsToEnable)
                {
                    animSt.enabled = true;
                }
            }

            _areEffectsActive = true;
        }
    }

    void setProduceEffectsNotActive()
    {
        if (_areEffectsActive)
        {
            if (_effectsWhenProducing != null)
            {
                _effectsWhenProducing.SetActive(false);
            }

            if (_animatorsToEnable.Length > 0)
            {
                foreach (Animator animSt in _animatorsToEnable)
                {
                    animSt.enabled = false;
                }
            }

            _areEffectsActive = false;
        }
    }

    /// <summary>
    /// Only spawns when something is queued and no plant stands here, so a second call during
    /// growth does nothing.
    /// </summary>
    public void spawnPlantOfType(InventoryItem plant)
    {
        GameObject plantInHand = plant._usableItem;


        if (_saveObjHelper._toProduceItems.Count > 0 && _currentPlant == null)
        {
            _timeToFinishProduce = plant.GetComponent<InventoryItem>()._timeTofinishItem;
            // Timer, saved full time and half time all come from the item's _timeTofinishItem; 600
            // s gives stage 1 at 300 s left.
            _timeToFinishStart = _timeToFinishProduce;
            _saveObjHelper._fullPlantTimer = plant.GetComponent<InventoryItem>()._timeTofinishItem;
            _halfTime = plant.GetComponent<InventoryItem>()._timeTofinishItem / 2;
            _halfTimeSet = false;
            // IDs are written to the usable item before Instantiate, so the clone carries them.
            plantInHand.GetComponent<Plant>()._produceID = plant._inventoryItemID;
            plantInHand.GetComponent<SaveObjectHelper>()._produceID = plant._inventoryItemID;
            _currentPlant = Instantiate(plantInHand, new Vector3(_plantSpawn.position.x, _plantSpawn.position.y, _plantSpawn.position.z), plantInHand.transform.rotation);
            // Parented to the environment, not to the building, with its world position kept.
            _currentPlant.transform.SetParent(_env.transform, true);
            
            setPlantStage(0);
           
            _startCount = true;
            _currentPlant.GetComponent<Plant>()._producableBuilding = this;
        }
    }

    /// <summary>
    /// Returns false when there is no plant or it lacks a Plant component, so callers can retry on
    /// a later step.
    /// </summary>
    bool setPlantStage(int stage)
    {
        if (_currentPlant != null && _currentPlant.GetComponent<Plant>() != null)
        {
            _currentPlant.GetComponent<Plant>().setPlantStage(stage);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Links a Plant that enters the trigger, restores the saved timer and shows the grown stage if
    /// the time is already up.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Plant plant = other.gameObject.GetComponent<Plant>();

        if (plant != null)
        {
            _currentPlant = other.gameObject;
            plant._producableBuilding = this;
            // Half time here comes from the plant's _timeToGrow, not from the item's finish time.
            _halfTime = plant.GetComponent<Plant>()._timeToGrow / 2;

            if (_saveObjHelper._plantTimer != 0)
            {
                _timeToFinishProduce = _saveObjHelper._plantTimer;
            }

            if (_timeToFinishProduce <= 0)
            {
                setPlantStage(2);
            }
        }
    }

    //has to be done from ProducableBuildingInfoUI remove method
    public void removeItem(GameObject go)
    {
        InventoryItem item = go.GetComponent<InventoryItem>();
        if (item != null)
        {
            // Calls Remove once per stacked unit, keyed by the name part before '&'. An object
            // named "A&Outtake" with a stack of 3 removes "A" three times from the produce queue;
            // names containing "Intake" go to the energy sources instead.
            for (int i = 0; i < item._itemStack; i++)
            {
                char delimiter = '&';
                string[] nameSplint = go.name.Split(delimiter);

                if (go.name.Contains("Intake"))
                {
                    _saveObjHelper._produceableEnergySource.Remove(nameSplint[0]);
                }

                if (go.name.Contains("Outtake"))
                {
                    _saveObjHelper._toProduceItems.Remove(nameSplint[0]);
                }

            }

        }
    }

    private void FixedUpdate()
    {
        // An empty tank stops production and clears the energy sources before any counting.
        if (_liquidContainer != null)
        {
            if (_liquidContainer.gameObject.transform.localScale.y <= 0)
            {
                _saveObjHelper._produceableEnergySource.Clear();
                _startCount = false;
                return;
            }
        }

        // A grown plant or waiting produce holds the count until it is taken.
        if (_currentPlant != null && _currentPlant.GetComponent<Plant>()._plantStage == 2)
            return;

        if (_canPickUpProduce)
            return;
        
        if(_saveObjHelper._toProduceItems.Count > 0)
        {
            _startCount = true;

           
            if (_startCount)
            {
                setProduceEffectsActive();
                // This runs in FixedUpdate, so Time.deltaTime is the fixed step; _plantTimer and
                // the tank level are copied every step so a save holds current values.
                _timeToFinishProduce -= Time.deltaTime;
                _saveObjHelper._plantTimer = _timeToFinishProduce;

                if (_liquidContainer != null)
                {
                    _saveObjHelper._fluidIntakeSize = _liquidContainer.gameObject.transform.localScale.y;
                }

                if (_currentPlant != null)
                {
                    // The half-time stage is set once per plant, and only after the plant accepted it.
                    if (Mathf.Round(_timeToFinishProduce) <= _halfTime && !_halfTimeSet)
                    {
                        if (setPlantStage(1))
                        {
                            _halfTimeSet = true;
                        }
                    }

                    // _startCount is cleared only if the plant accepted stage 2.
                    if (_timeToFinishProduce <= 0)
                    {
                        if (setPlantStage(2))
                        {
                            _startCount = false;
                            
                        }
                    }
                }

                // Starts a drain once per cycle, unless one still runs from the last: one drain at
                // a time. timeGotZero clears the flag for the next cycle.
                if (!_startEnergyRemoveOnce)
                {
                    _startEnergyRemoveOnce = true;
                    if (!_lowerEnergyRunning)
                        StartCoroutine(lowerEnergy());
                }

                // Runs whether or not a plant exists and marks the produce ready.
                if(_timeToFinishProduce <= 0)
                {
                    timeGotZero();
                }
                
            }

           
        }
        else
        {
            // With an empty queue, the effects go off and nothing counts.
            setProduceEffectsNotActive();
            _startCount = false;
        }
    }

    /// <summary>
    /// The first flag limits drain starts to one per cycle; the second marks a running lowerEnergy
    /// coroutine.
    /// </summary>
    bool _startEnergyRemoveOnce, _lowerEnergyRunning;

    /// <summary>
    /// Each pass waits 300 s and then lowers the tank by 0.01 of its height; _startCount is checked
    /// only between passes.
    /// </summary>
    IEnumerator lowerEnergy()
    {
        _lowerEnergyRunning = true;
        while (_startCount)
        {
            yield return new WaitForSeconds(300);
           
            _liquidContainer.gameObject.transform.localScale = new Vector3(1, _liquidContainer.gameObject.transform.localScale.y - 0.01f, 1);
        }
        _lowerEnergyRunning = false;
    }

    /// <summary>
    /// The plant was harvested by pick-up, so its produce leaves the queue as when it is collected
    /// from the produce slot.
    /// </summary>
    public void removePlant()
    {
        // Clearing the plant first lets spawnPlantOfType spawn the next one.
        _currentPlant = null;
        resetItemCount(true);
    }

    public bool getCanPickUp()
    {
        return _canPickUpProduce;
    }

    /// <summary>
    /// Ends a cycle: clears the drain flag, turns the effects off, shows the produce icon and saves
    /// the tank level.
    /// </summary>
    public void timeGotZero()
    {
        _startEnergyRemoveOnce = false;
        setProduceEffectsNotActive();
        _startCount = false;
        _produceFloatingIcon.gameObject.SetActive(true);

        if (_liquidContainer != null)
        {
            _saveObjHelper._fluidIntakeSize = _liquidContainer.gameObject.transform.localScale.y;
        }
        _canPickUpProduce = true;

        // Without a plant, the timer reloads the full duration for the next item; with one, it
        // stays at zero so the plant keeps its grown stage until removed.
        if (_currentPlant == null)
        {
            _timeToFinishProduce = _timeToFinishStart;
        }
        else
        {
            _timeToFinishProduce = 0;
        }

        // If the building's info UI is open, its first produce slot is disabled.
        if (InteractMenuController.instance != null && InteractMenuController.instance._producableBuildingUI.activeInHierarchy )
        {
            InteractMenuController.instance._producableBuildingUI.GetComponent<ProducableBuildingInfoUI>().disableFirstProduceSlot();
        }
    }

}
