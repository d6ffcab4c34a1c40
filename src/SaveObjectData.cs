/*
 * Serializable snapshot of one environment object. AutoSave.saveObjData fills it from the object's
 * SaveObjectHelper, and SaveController reads it back to respawn the prefab and restore timers,
 * container contents and harvest state. The list fields start as empty lists, so a freshly created
 * record never holds null lists; SaveController checks their Count.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SaveObjectData
{
    public int containerSlots;
    public string name;
    public int instanceID;
    public bool isActive;

    public float x;
    public float y;
    public float z;

    public float rotx;
    public float roty;
    public float rotz;

    public float localScale;
    public float localScaleX;
    public float localScaleY;
    public float localScaleZ;

    public bool wasHarvested;
    public bool wasBuilt;

    public bool isGrown;

    public float objectHealth;
    public int objectLevel;
    public int timeToLive;
    public bool active;

    public float damageres;

    public float _plantTimer;
    public float _fullPlantTimer;
    public float _fluidIntakeSize;

    public string itemContainerUIName;
    public string _produceID;

    public string _lastScene;

    public string itemID;

    /// <summary>
    /// Holds item names copied from the helper. On load, each entry is matched against the keys of
    /// GameplayResources.allInventoryGameObjects.
    /// </summary>
    public List<string> _itemContainerItems = new List<string>();
    public List<string> _produceableEnergySource = new List<string>();
    public List<string> _toProduceItems = new List<string>();

    /// <summary>
    /// Day of month only. SaveController skips its reset check when this is 0.
    /// </summary>
    public int logOffSystemTimeDay = 0;
}
