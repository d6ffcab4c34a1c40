/*
 * Drives the info panel of a production building. Opening the panel reads the building from the
 * interact menu, lists the items it can produce with their ingredient costs, and rebuilds the
 * intake slot and three produce slots from the building's saved lists. addObjectToProduce spends
 * the ingredients, records the item in the save list and fills the first free slot. Clicking the
 * first slot's item hands it to the player and rebuilds the slots through takeProduce. Energy is
 * held as the liquid container's Y scale and raised in 0.05 steps, while FixedUpdate mirrors it
 * and the remaining time into the slider and label. OnEnable must have found a building and save
 * helper before the other methods run, since they use those fields directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Fills its slots with addToSlot, which returns the created slot object. It also receives slot
/// changes through HasChanged from IHasChanged.
/// </summary>
public class ProducableBuildingInfoUI : BaseStorage, IHasChanged 
{ 
   
    public Text _plantname, _timeToHarvest, _producableEnergyPercent;
    public Image _plantImage;
    /// <summary>
    /// Lets FixedUpdate refresh the display. OnEnable sets it once a building is found and
    /// OnDisable clears it.
    /// </summary>
    bool _shouldShowInfo = false;
    /// <summary>
    /// Set in OnEnable only when the interact menu has an object, so an opening without one keeps
    /// using the building from the previous opening.
    /// </summary>
    ProducableBuilding _producableBuilding;

    public Slider _intakeSlider;
    /// <summary>
    /// Energy store of the current building. Its transform's localScale.y is the fill level, where
    /// 1 reads as 100 % and below 0 means energy is needed.
    /// </summary>
    LiquidContainer _intakeContainer;
    /// <summary>
    /// Looked up by name in Start and used to reach PlayerControllerManager's inventory.
    /// </summary>
    GameObject _player;
    /// <summary>
    /// Holds the persisted string lists _produceableEnergySource and _toProduceItems, which
    /// stackInventoryItems turns back into slot objects.
    /// </summary>
    SaveObjectHelper _saveObjectHelper;

    //buttons
    public GameObject _toProduceGoUIContainer, _lowerTimeButton, _lowerTimeButtonAdd, _slotItemUIObject;
    public GameObject _toProduceUIGO, _toProduceOneUIGO;
    //slots for inventory
    public GameObject _intakeSlot,  _produceSlot, _produceSlot2, _produceSlot3;

    //image in slots
    public Image _intakeSlotImg, _produceSlotImg, _produceSlotImg2, _produceSlotImg3;


    public GameObject _listContent;
    /// <summary>
    /// Running height of the produce list content. Each entry adds 100, and it restarts at 0
    /// whenever the list is rebuilt.
    /// </summary>
    public float _totalYSize;
    /// <summary>
    /// Scratch lists that setProduceItemOwnedValue and addObjectToProduce clear at the start of
    /// each call, so they only hold the last call's results.
    /// </summary>
    public List<string> _hasAllRes = new List<string>();
    public List<int> _doesNotAllRes = new List<int>();
    public List<int> _hasAllResColor = new List<int>();
    /// <summary>
    /// Ingredient id mapped to required count, filled per addObjectToProduce call. A repeated
    /// ingredient id in one recipe would make Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, int> _resourcesForBuy = new Dictionary<string, int>();
    public ScrollRect scroll;
    // Use this for initialization
    void Start()
    {
        _player = GameObject.Find("PlayerMax");

        // Premium builds hide the rewarded-ad button for good; addObjectToProduce also skips
        // showing it for them.
        if(BuildSettings._isPremium)
        {
            _lowerTimeButtonAdd.SetActive(false);
        }
        
    }

    void OnEnable()
    {
        
        // Each time the panel opens, the list scrolls back to the top and its height is recounted
        // from zero. An ad wait stopped when the panel closed, so its button is turned back on.
        scroll.verticalNormalizedPosition = 1;
        _totalYSize = 0;
        _lowerTimeButtonAdd.GetComponent<UnityEngine.UI.Button>().interactable = true;
        // The produce list is built only when its container has no children, so an existing list
        // is kept instead of duplicated.
        if(InteractMenuController.instance != null)
        {
            if(InteractMenuController.instance.interactingObject != null)
            {
                _producableBuilding = InteractMenuController.instance.interactingObject.GetComponent<ProducableBuilding>();
                if(_producableBuilding != null && _toProduceGoUIContainer.transform.childCount < 1)
                {
                    // For each id the building can produce, scans every known inventory object for
                    // a matching _inventoryItemID. The first match adds one entry, and ids with no
                    // match add nothing.
                    foreach(string item in _producableBuilding._toProduceInventoryIDs)
                    {
                        foreach(KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
                        {
                            InventoryItem inv = go.Value.GetComponent<InventoryItem>();

                            if (inv != null)
                            {
                                if (inv._inventoryItemID.Equals(item))
                                {
                                    createProduceItem(inv);
                                    break;
                                }
                            }
                        }
                            
                    }
                }
                // Runs before the slots are rebuilt below, so it acts on whatever is in the first
                // produce slot at this point; stackInventoryItems calls it again afterwards.
                disableFirstProduceSlot();
                _shouldShowInfo = true;
                // Without this helper, stackInventoryItems only clears the slots and adds nothing
                // back.
                _saveObjectHelper = InteractMenuController.instance.interactingObject.GetComponent<SaveObjectHelper>();
            }
        }

        if(_producableBuilding != null)
        {
            // A building without a container has no energy level, not the last building's.
            _intakeContainer = _producableBuilding._liquidContainer;
            if(_intakeContainer != null)
            {
                _intakeSlider.value = _intakeContainer.transform.localScale.y;
            }

            if(_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
            {
                _lowerTimeButton.SetActive(false);
            }
            else
            {
                _lowerTimeButton.SetActive(true);
            }
            _lowerTimeButton.SetActive(true);

            // Checked after the other button settings so that a finished timer hides both time
            // buttons whatever was set above.
            if (_producableBuilding._timeToFinishProduce <= 0)
            {
                _lowerTimeButtonAdd.SetActive(false);
                _lowerTimeButton.SetActive(false);
            }

           
            // HasChanged compares a dropped item's id with the intake slot's type, so these must
            // match the building's own slot types.
            _intakeSlot.GetComponent<SlotHandler>()._slotType = _producableBuilding._intakeSlot;
            _produceSlot.GetComponent<SlotHandler>()._slotType = _producableBuilding._produceSlot;

            _intakeSlotImg.overrideSprite = _producableBuilding._intakeSlotImg;

            _plantname.text = TranslationManager.instance.getSingleLocalizedValueForKey(_producableBuilding.gameObject.GetComponent<Building>().objectName);
            // Example: a Y scale of 0.35 shows as "35 %". A building without a container shows an
            // empty label.
            _producableEnergyPercent.text = _intakeContainer != null ? Mathf.Round(_intakeContainer.transform.localScale.y * 100) + " %" : string.Empty;
        }
        // Rebuilds the intake and produce slots from the save helper now that the building is
        // known.
        stackInventoryItems();
    }
  
    /// <summary>
    /// Adds one list row for a producible item: its name, its icon, and up to six ingredient rows
    /// showing owned versus required counts. Rows for missing ingredient positions are hidden.
    /// _invItemsCountToCraft must hold a parseable integer at each used index, or int.Parse throws.
    /// </summary>
    void createProduceItem(InventoryItem invItem)
    {
        GameObject produceItem = null;
        // && binds tighter than ||, so the one-ingredient prefab is used when the array has at
        // most one entry or its second entry is empty. Example: ["Water",""] uses the short prefab
        // and ["Water","Seed"] uses the full one.
        if (invItem._invItemsToCraft.Length > 1 && string.IsNullOrEmpty(invItem._invItemsToCraft[1]) || invItem._invItemsToCraft.Length <= 1)
        { 
           produceItem =  Instantiate(_toProduceOneUIGO,_toProduceGoUIContainer.transform.position, Quaternion.identity);
        }
        else
        {
            produceItem = Instantiate(_toProduceUIGO, _toProduceGoUIContainer.transform.position, Quaternion.identity);
        }

        // Grows the scroll content by one row height so the new row can be scrolled to.
        _totalYSize += 100;
        _listContent.GetComponent<RectTransform>().sizeDelta = new Vector2(_listContent.GetComponent<RectTransform>().sizeDelta.x, _totalYSize);
        // Passing false keeps the prefab's local layout instead of its world position.
        produceItem.transform.SetParent(_toProduceGoUIContainer.transform, false);
        ProdItemUI prod = produceItem.GetComponent<ProdItemUI>();
        // Items without a TranslationItem keep the prefab's default button name.
        if (invItem.gameObject.GetComponent<TranslationItem>() != null)
        {
            produceItem.GetComponent<ProdItemUI>().buttonName = TranslationManager.instance.getSingleLocalizedValueForKey(invItem.gameObject.GetComponent<TranslationItem>().translationKey);
        }
        produceItem.GetComponent<ProdItemUI>()._objectIcon = invItem._inventroyUI;
        produceItem.GetComponent<ProdItemUI>()._invName = invItem.gameObject.name;

               
        // The length test comes first so an empty array is never indexed.
        if (invItem._invItemsToCraft.Length < 1 || string.IsNullOrEmpty(invItem._invItemsToCraft[0]))
        {
            if(prod._resItem1 != null)
                prod._resItem1.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string,GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();
                
                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[0]))
                    {
                        prod.setQuestItemOne(itemToCraftFor._inventroyUI);
                        // The displayed requirement comes from the count at the same index as the
                        // ingredient id.
                        setProduceItemOwnedValue(prod._resItem1Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[0]));
                        break;
                    }
                }
            }
        }

        // Ingredient positions two to six repeat the first position's steps: hide the row if the
        // entry is absent or empty, otherwise find the item by id and show its icon and counts.
        if (invItem._invItemsToCraft.Length < 2 || string.IsNullOrEmpty(invItem._invItemsToCraft[1]))
        {
            if (prod._resItem2 != null)
                prod._resItem2.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();

                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[1]))
                    {
                        prod.setQuestItemTwo(itemToCraftFor._inventroyUI);
                        setProduceItemOwnedValue(prod._resItem2Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[1]));
                        break;
                    }
                }
            }
        }


        if (invItem._invItemsToCraft.Length < 3 || string.IsNullOrEmpty(invItem._invItemsToCraft[2]))
        {
            if(prod._resItem3 != null)
                prod._resItem3.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();

                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[2]))
                    {
                        prod.setQuestItemThree(itemToCraftFor._inventroyUI);
                        setProduceItemOwnedValue(prod._resItem3Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[2]));
                        break;
                    }
                }
            }
        }

        if (invItem._invItemsToCraft.Length < 4 || string.IsNullOrEmpty(invItem._invItemsToCraft[3]))
        {
            if (prod._resItem4 != null)
                prod._resItem4.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();

                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[3]))
                    {
                        prod.setQuestItemFour(itemToCraftFor._inventroyUI);
                        setProduceItemOwnedValue(prod._resItem4Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[3]));
                        break;
                    }
                }
            }
        }

        if (invItem._invItemsToCraft.Length < 5 || string.IsNullOrEmpty(invItem._invItemsToCraft[4]))
        {
            if(prod._resItem5 != null)
                prod._resItem5.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();

                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[4]))
                    {
                        prod.setQuestItemFive(itemToCraftFor._inventroyUI);
                        setProduceItemOwnedValue(prod._resItem5Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[4]));
                        break;
                    }
                }
            }
        }

        if (invItem._invItemsToCraft.Length < 6 || string.IsNullOrEmpty(invItem._invItemsToCraft[5]))
        {
            if(prod._resItem6 != null)
                prod._resItem6.gameObject.SetActive(false);
        }
        else
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem itemToCraftFor = go.Value.GetComponent<InventoryItem>();

                if (itemToCraftFor != null)
                {
                    if (itemToCraftFor._inventoryItemID.Equals(invItem._invItemsToCraft[5]))
                    {
                        prod.setQuestItemSix(itemToCraftFor._inventroyUI);
                        setProduceItemOwnedValue(prod._resItem6Text, itemToCraftFor, int.Parse(invItem._invItemsCountToCraft[5]));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the produce list from scratch so the owned counts reflect ingredients just spent.
    /// Destroy is deferred to the end of the frame, so the old rows still exist while the new ones
    /// are added.
    /// </summary>
    void cleanUpToProduce()
    {
        _totalYSize = 0;
        foreach (Transform child in _toProduceGoUIContainer.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (string item in _producableBuilding._toProduceInventoryIDs)
        {
            foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem inv = go.Value.GetComponent<InventoryItem>();
                if (inv != null)
                {
                    if (inv._inventoryItemID.Equals(item))
                    {
                        createProduceItem(inv);
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// A paid shortcut that needs enough spaceMoney and at least one full step of time left.
    /// Example with step 120 and cost 5: 300 s becomes 180 s for 5 money, then 60 s, after which
    /// the button hides because less than a step remains.
    /// </summary>
    public void lowerTimeBy()
    {
        if (Game.current.spaceMoney >= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLowerCost
            && _producableBuilding._timeToFinishProduce >= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
        {
            _producableBuilding._timeToFinishProduce -= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower;
            // The saved plant timer is cut by the same amount so the persisted state matches the
            // live countdown.
            _producableBuilding._saveObjHelper._plantTimer -= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower;
            Game.current.spaceMoney -= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLowerCost;

            //check if te time after remove is zero smaller then time to lower. if yes disable button 
            if (_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
            {
                _lowerTimeButton.SetActive(false);
            }
            
        }
        else
        {
            // The button also hides when the player cannot pay or the time left is shorter than a
            // step.
            _lowerTimeButton.SetActive(false);
        }
        
        if(_producableBuilding._timeToFinishProduce <= 0)
        {
            _lowerTimeButtonAdd.SetActive(false);
            _lowerTimeButton.SetActive(false);
        }

        if (_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
        {
            _lowerTimeButton.SetActive(false);
        }

        checklowerTime();
    }
    /// <summary>
    /// Clamps a used-up timer to zero in both the building and its save helper, then reports
    /// completion. Each call made with no time left calls timeGotZero again.
    /// </summary>
    void checklowerTime()
    {
        if (_producableBuilding._timeToFinishProduce <= 0)
        {
            _producableBuilding._timeToFinishProduce = 0;
            _producableBuilding._saveObjHelper._plantTimer = 0;
            _producableBuilding.timeGotZero();
        }
    }

    IEnumerator ShowAdWhenReady()
    {
        // Blocks repeated taps while waiting. HandleShowResult turns the button back on for every
        // outcome, including the timeout.
        _lowerTimeButtonAdd.GetComponent<UnityEngine.UI.Button>().interactable = false;

        // Waits frame by frame until a rewarded video is available; if none is within 10 s, the
        // ad counts as failed, which turns the button back on.
        float giveUpTime = Time.time + 10f;
        while (!Advertisement.IsReady("rewardedVideo"))
        {
            if (Time.time > giveUpTime)
            {
                HandleShowResult(ShowResult.Failed);
                yield break;
            }
            yield return null;
        }

        // The ad SDK reports the outcome through HandleShowResult.
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }
    /// <summary>
    /// Only a finished view cuts time; a skipped or failed ad just logs. The button visibility
    /// checks and the zero clamp then run for every outcome.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                    // The live timer is cut by the ad button's step, while the saved timer below
                    // is cut by the paid button's step.
                    _producableBuilding._timeToFinishProduce -= _lowerTimeButtonAdd.GetComponent<LowerTimeButton>()._timeToLower;
                    _producableBuilding._saveObjHelper._plantTimer -= _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower;

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        if (_producableBuilding._timeToFinishProduce <= 0)
        {
            _lowerTimeButtonAdd.SetActive(false);
            _lowerTimeButton.SetActive(false);
        }

        if (_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
        {
            _lowerTimeButton.SetActive(false);
        }
        // Re-enabled here and in OnEnable, so a wait that is cut off by closing the panel does not
        // leave the button dead.
        _lowerTimeButtonAdd.GetComponent<UnityEngine.UI.Button>().interactable = true;
        checklowerTime();
    }

    /// <summary>
    /// Bound to the ad button. The coroutine runs on this component, so it stops if the panel
    /// object is disabled.
    /// </summary>
    public void lowerTimeByVideo()
    {
        StartCoroutine(ShowAdWhenReady());
    }
    /// <summary>
    /// Writes " owned / required" into the row text and colours the owned number with rich-text
    /// tags: red when short, green when enough. Example: owning 3 of 5 gives "
    /// &lt;color=#ff0000&gt;3 &lt;/color&gt;/ 5". The required number has no trailing space, so
    /// Replace does not touch it.
    /// </summary>
    void setProduceItemOwnedValue(Text text, InventoryItem invItem, int toGet)
    {
        _hasAllRes.Clear();
        _hasAllResColor.Clear();
        _doesNotAllRes.Clear();

        System.Text.StringBuilder stringToReturn = new System.Text.StringBuilder();
        stringToReturn.Append(" ");
        // Owned amounts are counted by the ingredient's GameObject name, not its item id.
        stringToReturn.Append(getPlayerResouceCountForType(invItem.gameObject.name));
        stringToReturn.Append(" / ");
        stringToReturn.Append(toGet);


        // The lists are cleared at entry, so each holds at most this ingredient's count; the loops
        // below colour only this row.
        if (toGet <= getPlayerResouceCountForType(invItem.gameObject.name))
        {
            _hasAllRes.Add(invItem.gameObject.name);
            _hasAllResColor.Add(getPlayerResouceCountForType(invItem.gameObject.name));
        }
        else
        {
            _doesNotAllRes.Add(getPlayerResouceCountForType(invItem.gameObject.name));
        }

        text.text = stringToReturn.ToString();

        foreach (int i in _doesNotAllRes)
        {
            string msgWithColor = string.Format("<color=#ff0000>{0} </color>", i);
            text.text = text.text.Replace(i + " ", msgWithColor);
        }

        foreach (int i in _hasAllResColor)
        {
            //#ff0000 //red
            // #00b200 //green
            string msgWithColor = string.Format("<color=#00b200>{0} </color>", i);
            text.text = text.text.Replace(i + " ", msgWithColor);
        }
    }

    /// <summary>
    /// The inventory keeps one string per unit, so the count is the number of entries equal to
    /// resName ignoring case. It is 0 when none match.
    /// </summary>
    int getPlayerResouceCountForType(string resName)
    {
        int count = 0;
        foreach (string item in Game.current.inventoryItems)
        {
            

            if (item.ToLower().Equals(resName.ToLower()))
            {
                count++;
            }
        }

        return count;
    }


    //buttons
    public void disableFirstProduceSlot()
    {
        if(_producableBuilding != null)
        {
            if (_produceSlot.transform.childCount > 0)
            {
                if (_producableBuilding.getCanPickUp())
                {
                    _produceSlot.transform.GetChild(0).GetComponent<Button>().interactable = true;
                }
                else
                {
                    _produceSlot.transform.GetChild(0).GetComponent<Button>().interactable = false;
                }
            }
            
        }
    }
    //buttons

    void FixedUpdate()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Each fixed step copies the fill level into the slider and chooses the harvest label. The
        // countdown below runs last and wins over the earlier text.
        if (_shouldShowInfo)
        {
            if(_intakeContainer != null)
            {
                _intakeSlider.value = _intakeContainer.transform.localScale.y;
            }
           
            if(_producableBuilding != null)
            {
                // Once pickup is allowed the label reads "Complete" only when the produce slot has
                // more than one child; otherwise it is blank.
                if(_producableBuilding.getCanPickUp())
                {
                    if (_produceSlot.transform.childCount > 1)
                    {
                        _timeToHarvest.text = "Complete"; 
                    }
                    else
                    {
                         _timeToHarvest.text = string.Empty; 
                    }
                   
                }
                else
                {
                    if (_producableBuilding._liquidContainer != null)
                    {
                        // A negative Y scale marks an empty energy store.
                        if (_producableBuilding._liquidContainer.transform.localScale.y < 0)
                        {
                            if (_produceSlot.transform.childCount > 1)
                            {
                                _timeToHarvest.text = "Energy needed";
                            }
                            else
                            {
                                _timeToHarvest.text = string.Empty;
                            }
                            
                        }
                    }
                }
                
                // Shows the countdown without zero padding. Example: 3725 s shows "1 : 2 : 5".
                // TimeSpan.Hours drops whole days, so 90000 s shows "1 : 0 : 0".
                if(_producableBuilding._timeToFinishProduce > 0 && !_producableBuilding.getCanPickUp())
                {
                    System.TimeSpan timeLeft = System.TimeSpan.FromSeconds(_producableBuilding._timeToFinishProduce);
                    _timeToHarvest.text = timeLeft.Hours + " : " + timeLeft.Minutes + " : " + timeLeft.Seconds;

                    if (_producableBuilding._liquidContainer != null && _producableBuilding._liquidContainer.transform.localScale.y < 0)
                    {
                        if (_produceSlot.transform.childCount > 1)
                        {
                            _timeToHarvest.text = "Energy needed";
                        }
                        else
                        {
                            _timeToHarvest.text = string.Empty;
                        }
                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears all four slots, then recreates them from the save helper. Each saved energy item goes
    /// into the intake slot and starts the building's counter. Each queued product goes into the
    /// first free produce slot. With nothing queued, the timer is zeroed in both the building and
    /// its save helper.
    /// </summary>
    public void stackInventoryItems()
    {
        // cleanupInventoryItems uses DestroyImmediate, so the childCount checks below already see
        // empty slots.
        cleanupInventoryItems();
        if (_saveObjectHelper != null)
        {
            if (_saveObjectHelper._produceableEnergySource.Count > 0)
            {
                foreach (string invItem in _saveObjectHelper._produceableEnergySource)
                {
                    foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
                    {
                        if (go.Key.Equals(invItem))
                        {
                            addToSlot(go.Value, _intakeSlot,_slotItemUIObject);
                            _producableBuilding._startCount = true;
                            break;
                        }
                    }
                }
            }
            
            if (_saveObjectHelper._toProduceItems.Count > 0)
            {
                foreach (string invItem in _saveObjectHelper._toProduceItems)
                {
                    foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
                    {
                        if (go.Key.Equals(invItem))
                        {
                            // Slots fill in order one, two, three. A fourth queued item matches no
                            // branch and gets no slot object, but it stays in the save list.
                            if (_produceSlot.transform.childCount < 1)
                            {
                                GameObject goItem = addToSlot(go.Value, _produceSlot, _slotItemUIObject);
                                // Clicking the collectable item plays a sound. If the inventory
                                // has room, it moves the item to the player, removes the slot
                                // object and resets the building through takeProduce.
                                goItem.GetComponent<Button>().onClick.AddListener(
                                       () =>
                                       {
                                           FindObjectOfType<UIHelper>().buttonClickSound();
                                           if (checkForInvSpace(goItem))
                                           {
                                               _player.GetComponent<PlayerControllerManager>()._playerInventory.addObjectToInventory(goItem);
                                               Destroy(goItem);
                                               takeProduce();
                                               _producableBuilding._produceFloatingIcon.sprite = go.Value.GetComponent<InventoryItem>()._inventroyUI;
                                               _producableBuilding._produceFloatingIcon.gameObject.SetActive(false);
                                           }
                                       });

                                // Spawns a plant only when the building has none, so reopening the
                                // panel does not add a second one.
                                if (_producableBuilding._currentPlant == null)
                                {
                                    if (go.Value.GetComponent<InventoryItem>()._usableItem != null)
                                    {
                                        spawnPlant(go.Value.GetComponent<InventoryItem>());
                                    }
                                }

                                // When _animals is non-empty, indices up to 2 are used here and in
                                // takeProduce, so it must then hold at least three entries.
                                if (_producableBuilding._animals.Length > 0)
                                {
                                    _producableBuilding._animals[0].SetActive(true);
                                }

                                if(_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
                                {
                                    _lowerTimeButton.SetActive(false);
                                }
                                break;
                            }
                            else if (_produceSlot2.transform.childCount < 1)
                            {
                                addToSlot(go.Value, _produceSlot2, _slotItemUIObject);

                                if (_producableBuilding._animals.Length > 0)
                                {
                                    _producableBuilding._animals[1].SetActive(true);
                                }
                                    
                                break;

                            }
                            else if (_produceSlot3.transform.childCount < 1)
                            {
                                addToSlot(go.Value, _produceSlot3, _slotItemUIObject);
                                if (_producableBuilding._animals.Length > 0)
                                {
                                    _producableBuilding._animals[2].SetActive(true);
                                }
                                break;
                            }
                        }
                    }

                }
            }
            else
            {
                _lowerTimeButton.SetActive(false);
                _producableBuilding._timeToFinishProduce = 0;
                _producableBuilding._saveObjHelper._plantTimer = 0;
            }
        }
        disableFirstProduceSlot();
    }
    /// <summary>
    /// Hides the three slot animals, resets the building's count, destroys its plant and clears the
    /// reference, then rebuilds the slots from the save lists.
    /// </summary>
    void takeProduce()
    {
        if (_producableBuilding._animals.Length > 0)
        {
            _producableBuilding._animals[0].SetActive(false);
        }
        if (_producableBuilding._animals.Length > 0)
        {
            _producableBuilding._animals[1].SetActive(false);
        }
        if (_producableBuilding._animals.Length > 0)
        {
            _producableBuilding._animals[2].SetActive(false);
        }
        _producableBuilding.resetItemCount(true);
        if (_producableBuilding._currentPlant != null)
        {
            Destroy(_producableBuilding._currentPlant);
            _producableBuilding._currentPlant = null;
        }

        stackInventoryItems();
        disableFirstProduceSlot();
    }

    //adding an item to be produced from script
    public void addObjectToProduce(string produce, bool newItem)
    { 
       
        // Does nothing unless at least one of the three produce slots is empty.
        if (_produceSlot2.transform.childCount < 1 || _produceSlot3.transform.childCount < 1 || _produceSlot.transform.childCount < 1)
        {
            _resourcesForBuy.Clear();
            _hasAllRes.Clear();
            foreach (KeyValuePair<string,GameObject> go in GameplayResources.allInventoryGameObjects)
            {
                if(go.Key.Equals(produce))
                {
                    InventoryItem inv = go.Value.GetComponent<InventoryItem>();
                    // Empty ingredient entries are skipped, so only real requirements are checked
                    // and spent.
                    for (int i = 0; i < inv._invItemsToCraft.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(inv._invItemsToCraft[i]))
                        {
                            _resourcesForBuy.Add(inv._invItemsToCraft[i], int.Parse(inv._invItemsCountToCraft[i]));
                        }
                    }
                }
            }
           

            // Example: a recipe of Water×2 and Seed×1 with 3 water and 0 seeds owned puts one id
            // in _hasAllRes against two requirements, so nothing is spent or queued. The list is
            // still refreshed at the end.
            foreach (KeyValuePair<string, int> resC in _resourcesForBuy)
            {
                if (resC.Value <= getPlayerResouceCountForType(resC.Key))
                {
                    _hasAllRes.Add(resC.Key);
                }
            }
            
            if (_hasAllRes.Count == _resourcesForBuy.Count)
            {
                ////////////////////remove items
                foreach (KeyValuePair<string, int> resC in _resourcesForBuy)
                {
                    foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
                    {
                        if (go.Value.GetComponent<InventoryItem>() != null)
                        {
                            if (go.Value.GetComponent<InventoryItem>()._inventoryItemID.Equals(resC.Key))
                            {
                                for (int i = 0; i < resC.Value; i++)
                                {
                                    // Removes one unit per required count, using the inventory
                                    // object whose id matches the ingredient.
                                    _player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventory(go.Value);
                                }
                            }
                        }
                    }
                }
               ////////////////////remove items
                
                foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
                {
                    if (go.Key.Equals(produce))
                    {
                        // Only slot one gets the collect listener, the time buttons, the plant,
                        // the floating icon and animal 0. Slots two and three just hold the queued
                        // item and light their animal.
                        if (_produceSlot.transform.childCount < 1)
                        {
                            _saveObjectHelper._toProduceItems.Add(produce);

                            GameObject goItem = addToSlot(go.Value, _produceSlot, _slotItemUIObject);
                            goItem.GetComponent<Button>().onClick.AddListener(
                                () =>
                                {
                                    FindObjectOfType<UIHelper>().buttonClickSound();
                                    if (checkForInvSpace(goItem))
                                    {
                                        _player.GetComponent<PlayerControllerManager>()._playerInventory.addObjectToInventory(goItem);
                                        Destroy(goItem);
                                        takeProduce();
                                        _producableBuilding._produceFloatingIcon.sprite = go.Value.GetComponent<InventoryItem>()._inventroyUI;
                                        _producableBuilding._produceFloatingIcon.gameObject.SetActive(false);
                                    }
                                });
                                
                                _lowerTimeButton.SetActive(true);

                                if(!BuildSettings._isPremium)
                                {
                                    _lowerTimeButtonAdd.SetActive(true);
                                }
                               
                                if (go.Value.GetComponent<InventoryItem>()._usableItem != null)
                                {
                                    spawnPlant(go.Value.GetComponent<InventoryItem>());
                                }
                                    
                                _producableBuilding._produceFloatingIcon.sprite = go.Value.GetComponent<InventoryItem>()._inventroyUI;
                                _producableBuilding.resetItemCount(false);
                            if (_producableBuilding._animals.Length > 0)
                            {
                                _producableBuilding._animals[0].SetActive(true);
                            }
                            // With newItem false the building's time is not updated and the
                            // existing timer is kept.
                            if (newItem)
                            { 
                                _producableBuilding.updateTime();
                            }
                               
                                if (_producableBuilding._timeToFinishProduce < _lowerTimeButton.GetComponent<LowerTimeButton>()._timeToLower)
                                {
                                    _lowerTimeButton.SetActive(false);
                                }
                            break;
                        }
                        else if(_produceSlot2.transform.childCount < 1)
                        {
                            _saveObjectHelper._toProduceItems.Add(produce);
                            addToSlot(go.Value, _produceSlot2, _slotItemUIObject);
                            
                            if (_producableBuilding._animals.Length > 0)
                            {
                                _producableBuilding._animals[1].SetActive(true);
                            }
                               
                            
                            break;
                        }
                        else if(_produceSlot3.transform.childCount < 1)
                        {
                            _saveObjectHelper._toProduceItems.Add(produce);
                            addToSlot(go.Value, _produceSlot3, _slotItemUIObject);
                            if (_producableBuilding._animals.Length > 0)
                            {
                                _producableBuilding._animals[2].SetActive(true);
                            }
                                
                            break;
                        }
                    }
                }
                // Items waiting in slots two and three cannot be collected.
                if (_produceSlot2.transform.childCount > 0)
                {
                    _produceSlot2.transform.GetChild(0).GetComponent<Button>().interactable = false;
                }
                if (_produceSlot3.transform.childCount > 0)
                {
                    _produceSlot3.transform.GetChild(0).GetComponent<Button>().interactable = false;
                }

            }

            // Runs whether or not anything was queued, so the owned counts in the list stay
            // current.
            cleanUpToProduce();
        }
    }
    

    /// <summary>
    /// Returns false and shows "inventory full" only when every slot is taken and no existing stack
    /// of this item has room. Example with _itemMaxStack 10: holding 23 leaves a stack of 3, so it
    /// returns true. Holding 20 fills two stacks exactly, so it returns false. Holding 7 gives fits
    /// 0 and returns true. _itemMaxStack must be positive, or the division throws.
    /// </summary>
    bool checkForInvSpace(GameObject go)
    {

        if(PlayerInventory._slotsTaken >= _player.GetComponent<PlayerControllerManager>()._playerInventory._inventorySlots)
        {
            string nameForInvItem = string.Empty;
            // Maps the item's id back to its dictionary key, since the inventory list stores keys.
            foreach (KeyValuePair<string, GameObject> entry in GameplayResources.allInventoryGameObjects)
            {
                if (entry.Value.GetComponent<InventoryItem>() != null)
                {
                    if (entry.Value.GetComponent<InventoryItem>()._inventoryItemID.Equals(go.GetComponent<InventoryItem>()._inventoryItemID))
                    {
                        nameForInvItem = entry.Key;
                        break;
                    }
                }
            }

            // With all slots taken and none of this item held, no stack can take it.
            if (Game.current.inventoryItems.Contains(nameForInvItem))
            {
                Dictionary<string, int> countOfEachType = new Dictionary<string, int>();
                foreach (string prefabName in Game.current.inventoryItems)
                {
                    if (countOfEachType.ContainsKey(prefabName))
                    {
                        countOfEachType[prefabName] += 1;
                    }
                    else
                    {
                        countOfEachType.Add(prefabName, 1);
                    }

                }
                foreach (KeyValuePair<string, GameObject> entry in GameplayResources.allInventoryGameObjects)
                {
                    if (entry.Key.Equals(nameForInvItem))
                    {
                        InventoryItem inventoryItem = entry.Value.GetComponent<InventoryItem>();

                        int fits = countOfEachType[nameForInvItem] / inventoryItem._itemMaxStack;

                        if(fits == 0)
                        {

                        }
                        else
                        {
                            int takenalready = fits * inventoryItem._itemMaxStack;
                            int leftover = countOfEachType[nameForInvItem] - takenalready;

                            if(leftover == 0)
                            {
                                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("inventory.full.label"));
                                return false;
                            }
                            
                        }

                        break;
                    }
                }

            }
            else
            {
                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("inventory.full.label"));
                return false;
            }
        }
        
        return true;
    }
    /// <summary>
    /// Removes only the first child of each slot. DestroyImmediate takes effect at once, so a
    /// rebuild in the same frame sees empty slots.
    /// </summary>
    public void cleanupInventoryItems()
    {
        if (_intakeSlot.transform.childCount > 0)
        {
            DestroyImmediate(_intakeSlot.transform.GetChild(0).gameObject);
        }

        if(_produceSlot.transform.childCount > 0)
        {
            DestroyImmediate(_produceSlot.transform.GetChild(0).gameObject);
        }

        if (_produceSlot2.transform.childCount > 0)
        {
            DestroyImmediate(_produceSlot2.transform.GetChild(0).gameObject);
        }

        if (_produceSlot3.transform.childCount > 0)
        {
            DestroyImmediate(_produceSlot3.transform.GetChild(0).gameObject);
        }

    }

    private void OnDisable()
    {
        // Stops the FixedUpdate refresh and clears the produce list so the next opening rebuilds
        // it for the building then selected.
        _shouldShowInfo = false;
        if (_toProduceGoUIContainer.transform.childCount > 0)
        {
            foreach (Transform child in _toProduceGoUIContainer.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
    /// <summary>
    /// Gives the building's produce object to the player and destroys its plant; _currentPlant is
    /// not set to null here.
    /// </summary>
    public void getOuttake()
    {
        if(_player != null)
        {
            
            _player.GetComponent<PlayerControllerManager>()._playerInventory.addObjectToInventory(_producableBuilding._produce);
            if (_producableBuilding._currentPlant != null)
            {
                Destroy(_producableBuilding._currentPlant);                
            }
        }
    }

    /// <summary>
    /// Slot object names carry the save-list key before the first '&amp;'. List.Remove drops only
    /// the first matching entry, and nothing happens if there is none.
    /// </summary>
    public void removeOneObjectFromIntake(GameObject go)
    {
        string[] nameParts = go.name.Split('&');
        _saveObjectHelper._produceableEnergySource.Remove(nameParts[0]);
    }

    public void removeOneObjectFromProduce(GameObject go)
    {
        string[] nameParts = go.name.Split('&');
        _saveObjectHelper._toProduceItems.Remove(nameParts[0]);
    }

    /// <summary>
    /// Acts only on objects whose name contains "_Player". Each unit of the stack is removed from
    /// the inventory and adds 0.05 to the fill level. The level is saved to the helper as
    /// _fluidIntakeSize after every step.
    /// </summary>
    public void addObjectToEnergyContainer(GameObject go)
    {

        if (go.name.Contains("_Player"))
        {
            if (_intakeContainer != null)
            {
                // Example: at 0.85 a stack of five adds steps while the level is at most 0.95, so
                // about three units are used before it passes 0.95.
                if (_intakeContainer.transform.localScale.y <= 0.95f)
                {
                    InventoryItem invItem = go.GetComponent<InventoryItem>();
                    if (invItem != null)
                    {
                        // Capacity is checked again for each unit, so a stack stops at full.
                        for (int i = 0; i < invItem._itemStack && _intakeContainer.transform.localScale.y <= 0.95f; i++)
                        {
                            char splitChart = '&';
                            string[] formatGO = go.name.Split(splitChart);

                            if (_intakeSlot.transform.childCount > 0)
                            {
                                Destroy(_intakeSlot.transform.GetChild(0).gameObject);
                            }
                            _player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventory(go);
                            
                                    // X and Z are reset to 1; only Y carries the fill level.
                                    _intakeContainer.transform.localScale = new Vector3(1, _intakeContainer.transform.localScale.y + 0.05f, 1);
                            _producableBuilding._saveObjHelper._fluidIntakeSize = _producableBuilding._liquidContainer.gameObject.transform.localScale.y;
                        }
                    }
                }

            }
            else
            {
                // A building without a container still removes the whole stack from the inventory,
                // but gains no energy.
                InventoryItem invItem = go.GetComponent<InventoryItem>();
                if (invItem != null)
                {
                    for (int i = 0; i < invItem._itemStack; i++)
                    {
                        char splitChart = '&';
                        string[] formatGO = go.name.Split(splitChart);
                        _player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventory(go);
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Plant creation belongs to the building; this only forwards the item.
    /// </summary>
    public void spawnPlant(InventoryItem inventoryItem)
    {
        _producableBuilding.spawnPlantOfType(inventoryItem);
    }

    /// <summary>
    /// Adds one 0.05 step for every inventory entry whose id is the building's intake type and that
    /// the player holds by prefab name. With no building, the interact UI is closed instead.
    /// </summary>
    public void addEnergy()
    {
        if (_producableBuilding == null)
        {
            InteractMenuController.instance.closeUI();
            return;
        }
        foreach (KeyValuePair<string, GameObject> go in GameplayResources.allInventoryGameObjects)
        {
            InventoryItem invItem = go.Value.GetComponent<InventoryItem>();
            if (invItem != null)
            {
                if (invItem._inventoryItemID.Equals(_producableBuilding._intakeSlot))
                {
                    if (Game.current.inventoryItems.Contains(go.Value.name))
                    {
                        if (_intakeContainer != null)
                        {
                            // Compares rounded percent. Example: 0.90 shows 90, then 95, then 100.
                            // At 100 the check fails and a "container full" notice appears.
                            if (Mathf.Round(_intakeContainer.transform.localScale.y * 100) < 96)
                            {

                                _player.GetComponent<PlayerControllerManager>()._playerInventory.removeOneObjectFromInventoryString(go.Value.name);
                                _intakeContainer.transform.localScale = new Vector3(1, _intakeContainer.transform.localScale.y + 0.05f, 1);
                                _intakeSlider.value = _intakeContainer.transform.localScale.y;
                                _producableEnergyPercent.text = Mathf.Round(_intakeContainer.transform.localScale.y * 100) + " %";
                            }
                            else
                            {
                                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("container.full"));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only items whose id equals the intake slot's type go to the energy container; other items
    /// are ignored. The changed object must carry an InventoryItem component.
    /// </summary>
    public void HasChanged(GameObject itemChanged)
    {
        InventoryItem invItem = itemChanged.GetComponent<InventoryItem>();
        if (invItem._inventoryItemID.Equals(_intakeSlot.GetComponent<SlotHandler>()._slotType))
        {
                addObjectToEnergyContainer(itemChanged);
        }
    }
}
