/*
 * Static helpers for the save state. One gives every null collection and the character on
 * Game.current an empty default, one clears the character's scene, and one copies a component by
 * reflection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Util : MonoBehaviour
{

    /// <summary>
    /// Only null members are replaced, so loaded data is kept; Game.current itself must already be
    /// non-null.
    /// </summary>
    public static void updateGameClassObjects()
    {
        // Adds default settings to Game.current instance
        if (Game.current.inventoryItems == null)
        {
            Game.current.inventoryItems = new List<string>();
        }

        if (Game.current.character == null)
        {
            Game.current.character = new Character();
        }

        if (Game.current.sceneObjects == null)
        {
            Game.current.sceneObjects = new Dictionary<string, SaveObjectData>();
        }

        if (Game.current.unlockedItemsPurchased == null)
        {
            Game.current.unlockedItemsPurchased = new List<string>();
        }

        if (Game.current.questItems == null)
        {
            Game.current.questItems = new List<QuestItemData>();
        }

        if (Game.current.sceneObjectsHome2 == null)
        {
            Game.current.sceneObjectsHome2 = new Dictionary<string, SaveObjectData>();
        }



        if (Game.current.sceneObjectsSnow == null)
        {
            Game.current.sceneObjectsSnow = new Dictionary<string, SaveObjectData>();
        }

        if (Game.current.sceneObjectsSnow2 == null)
        {
            Game.current.sceneObjectsSnow2 = new Dictionary<string, SaveObjectData>();
        }

        if (Game.current.sceneObjectsVolcanic == null)
        {
            Game.current.sceneObjectsVolcanic = new Dictionary<string, SaveObjectData>();
        }

        if (Game.current.sceneObjectsVolcanic2 == null)
        {
            Game.current.sceneObjectsVolcanic2 = new Dictionary<string, SaveObjectData>();
        }

        if (Game.current.systemDateTimeScene == null)
        {
            Game.current.systemDateTimeScene = new Dictionary<string, SystemDateTimeScene>();
        }

    }

    /// <summary>
    /// Needs a non-null Game.current.character, so run updateGameClassObjects first if the
    /// character may be missing.
    /// </summary>
    public static void updateCharClassObjects()
    {
        // Reset character
        Game.current.character.scene = string.Empty;
    }

    /// <summary>
    /// Adds a component of the original's runtime type to destination and copies its public fields;
    /// properties and non-public fields are not copied, so they keep their defaults.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        foreach (System.Reflection.FieldInfo field in type.GetFields())
        {
            // Reference-type values are shared rather than cloned, so copy and original point to
            // the same lists or objects afterwards.
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }
}
