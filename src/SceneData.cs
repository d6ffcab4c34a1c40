/*
 * Holds one placed building's prefab name, position and Euler rotation. ToDictionary produces the
 * keys that getAndSpawnRemoteObj reads back.
 */
using System.Collections.Generic;
using UnityEngine;


public class SceneData {
    public string itemID;
    public float x, y, z, rotx, roty, rotz;

    public SceneData() {

    }

    public SceneData(string itemID, float x, float y, float z, float rotx, float roty, float rotz) {
        this.itemID = itemID;
        this.x = x;
        this.y = y;
        this.z = z;
        this.rotx = rotx;
        this.roty = roty;
        this.rotz = rotz;
    }

    /// <summary>
    /// Floats are stored as they are, and the reader parses each one back from its string form.
    /// </summary>
    public Dictionary<string, System.Object> ToDictionary() {
        Dictionary<string, System.Object> result = new Dictionary<string, System.Object>();
        result["itemID"] = itemID;
        result["x"] = x;
        result["y"] = y;
        result["z"] = z;
        result["rotx"] = rotx;
        result["roty"] = roty;
        result["rotz"] = rotz;
        return result;
    }
}
