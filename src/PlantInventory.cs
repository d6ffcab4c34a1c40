/*
 * On start, creates one button under this object for each entry in
 * GameplayResources.plantableObjects, using the entry's key as both the button name and the
 * buildable name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlantInventory : MonoBehaviour {
    
    public GameObject buttonObject;

    void Start(){
        foreach(KeyValuePair<string, GameObject> pair in GameplayResources.plantableObjects){
            GameObject goUI = Instantiate(buttonObject, transform.position, Quaternion.identity);
            goUI.transform.SetParent(transform, false);
            goUI.GetComponent<ButtonUI>().buttonName = pair.Key;
            goUI.GetComponent<ButtonUI>().buildableObjectName = pair.Key;
        }
    }
}
