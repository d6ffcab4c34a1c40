/*
 * Root save state, serialized as part of SaveLoad.savedGames. Game.current holds the live instance
 * that AutoSave, SaveController and SaveLoad read and write. Each sceneObjects dictionary holds
 * one scene's saved objects and is chosen by scene name. The constructor allocates every
 * collection, so a new Game never exposes null lists or dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Game {
    /// <summary>
    /// Static, so BinaryFormatter does not write it; it is reassigned from the loaded list on each
    /// load.
    /// </summary>
    public static Game current;
    public List<string> inventoryItems;
    public Character character;
    public int playerGold;
    public Dictionary<string,SaveObjectData> sceneObjects;
    public Dictionary<string,SaveObjectData> sceneObjectsHome2;
    public Dictionary<string,SaveObjectData> sceneObjectsSnow;
    public Dictionary<string,SaveObjectData> sceneObjectsSnow2;
    public Dictionary<string,SaveObjectData> sceneObjectsVolcanic;
    public Dictionary<string,SaveObjectData> sceneObjectsVolcanic2;
    /// <summary>
    /// Keyed by scene name. AutoSave writes a log-off stamp here on each save, and SaveController
    /// reads it on load.
    /// </summary>
    public Dictionary<string,SystemDateTimeScene> systemDateTimeScene;
    public bool questBuildingBuilt;
    public List<string> unlockedItemsPurchased;
    public int resolutionX;
    public int resoulutionY;
    public List<QuestItemData> questItems;
    /// <summary>
    /// Set by SaveController to the absolute number of seconds between the scene's stored log-off
    /// time and the load.
    /// </summary>
    public float minusElapsedTime;
    public bool isInCar;
    /// <summary>
    /// Sent to _firebase.writeMoney on each autosave when the user is logged in.
    /// </summary>
    public int spaceMoney;
    public bool introViewed;
    public bool showPlanet;
    public bool resolutionSet;
    public string language;
    public bool isLanguageSet;

    public Game () {
        questItems = new List<QuestItemData>();
        inventoryItems = new List<string>();
        character = new Character();
        playerGold = 123456789;
        sceneObjects = new Dictionary<string,SaveObjectData>();

        sceneObjectsHome2 = new Dictionary<string,SaveObjectData>();

        sceneObjectsSnow = new Dictionary<string,SaveObjectData>();
        sceneObjectsSnow2 = new Dictionary<string,SaveObjectData>();
        sceneObjectsVolcanic = new Dictionary<string,SaveObjectData>();
        sceneObjectsVolcanic2 = new Dictionary<string,SaveObjectData>();

        systemDateTimeScene = new Dictionary<string,SystemDateTimeScene>();

        unlockedItemsPurchased = new List<string>();

        resolutionX = 1600;
        resoulutionY = 900;

        minusElapsedTime = 0;

        spaceMoney = 99952525;

        introViewed = false;
        resolutionSet = false;

        isLanguageSet = false;
        language = string.Empty;

        questBuildingBuilt = false;
    }
}
