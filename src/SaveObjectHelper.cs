/*
 * Keeps a saveable snapshot of one scene object in public fields: name, instance ID, position,
 * rotation, scale, build, growth and health state, plus container and production lists. Start
 * captures name, ID, position and rotation from the GameObject through resetPositon; the setters
 * store scale, build, growth and health, which keep their defaults until called.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveObjectHelper : MonoBehaviour
{
    [SerializeField]
    public List<string> _itemContainerItems = new List<string>();
    public int containerSlots = 0;
    public bool active = true;
    public string nameObj;
    public int instanceID;
    public float x;
    public float y;
    public float z;
    public float rotx;
    public float roty;
    public float rotz;
    public float localScaleX;
    public float localScaleY;
    public float localScaleZ;
    public bool wasBuilt;
    public bool isGrown;
    public bool wasHarvested;
    public float objectHealth;
    public int objectLevel;
    public float damageres;
    public int timeToLive;
    public List<string> _produceableEnergySource = new List<string>();
    public List<string> _toProduceItems = new List<string>();
    public float _plantTimer = 0;
    public float _fullPlantTimer = 0;
    public float _fluidIntakeSize = 0;
    public string _produceID;
    public string itemContainerUIName;
    public int logOffSystemTimeDay;

    /// <summary>
    /// Rereads the transform on each call, so call it again after the object moves or the stored
    /// values go stale. Euler angles come back in degrees, each from 0 to 360.
    /// </summary>
    public void resetPositon() {
        
        nameObj = gameObject.name;
        instanceID = gameObject.GetInstanceID();

        x = transform.position.x;
        y = transform.position.y;
        z = transform.position.z;

        Vector3 rot = transform.rotation.eulerAngles;
        rotx = rot.x;
        roty = rot.y;
        rotz = rot.z;
    }

    void Start()
    {
        resetPositon();
    }

    public void setWasBuilt(bool wasBuilt) {
        this.wasBuilt = wasBuilt;
    }

    public void setIsGrown(bool isGrown) {
        this.isGrown = isGrown;
    }

    /// <summary>
    /// Scale is never read from the transform here; it stays 0 until these setters run.
    /// </summary>
    public void setlocalScaleX(float localScaleX) {
        this.localScaleX = localScaleX;
    }
    public void setlocalScaleY(float localScaleY) {
        this.localScaleY = localScaleY;
    }
    public void setlocalScaleZ(float localScaleZ) {
        this.localScaleZ = localScaleZ;
    }

    public void setObjectHealth(float objectHealth) {
        this.objectHealth = objectHealth;
    }
}
