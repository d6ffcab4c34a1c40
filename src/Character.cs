/*
 * Serializable player record kept inside Game and saved with it. The constructor starts a
 * character at level 1 with 100 HP, water and food, zero XP and resistances, "armor_red" armour,
 * and an empty name and scene.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Character {
    public int characterHP;
    public int characterXP;
    public string characterName;
    public string armourName;
    public int characterLevel;
    public float x;
    public float y;
    public float z;
    /// <summary>
    /// Set to the active scene name by AutoSave on every save.
    /// </summary>
    public string scene;

    public int _fireResistance;
    public int _coldResistance;
    public int _poisionResistance;

    public int characterWater;
    public int characterFood;

    public Character() {
    	this.characterName = string.Empty;
        this.armourName = "armor_red";
        this.characterHP = 100;
        this.characterXP = 0;
        this.characterLevel = 1;
        this.scene = string.Empty;
        _fireResistance = 0;
        _coldResistance = 0;
        _poisionResistance = 0;
        characterWater = 100;
        characterFood = 100;
    }
}
