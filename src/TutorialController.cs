/*
 * Sets up the tutorial scene by hiding its later hint panels and seeding the save's inventory with
 * 45 "biomass" and 4 "Iron" entries, one string per unit, which the build panel's resource counts
 * read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TutorialController : MonoBehaviour {
    public GameObject _firstScreenInfo;
    public GameObject _shortQuest;
    public GameObject _toWorldMap;
    public GameObject _save1;
    public GameObject _save2;
    public GameObject _online;
    public GameObject _currencie;

    void Start()
    {
        _save1.SetActive(false);
        _save2.SetActive(false);
        _online.SetActive(false);
        _currencie.SetActive(false);        
        _toWorldMap.SetActive(false);
        // Entries are appended, so each Start adds to whatever the inventory already holds.
        for(int i = 0; i < 45; i++) {
            Game.current.inventoryItems.Add("biomass");
        }
        for (int i = 0; i < 4; i++)
        {
            Game.current.inventoryItems.Add("Iron");
        }

    }

    void OnDestroy()
    {
        
    }
}
