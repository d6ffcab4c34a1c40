using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts the game's scenes as the example registers them, with the game's statics back as after a restart.</summary>
public static class Play
{
    public static string Restart(string path = null)
    {
        Host.Reset();
        Firebase.FirebaseApp.ResetStandIn();
        Host.PersistentDataPath = path ?? Directory.CreateTempSubdirectory().FullName;
        SaveLoad.savedGames.Clear();
        Game.current = null;
        TranslationManager.instance = null;
        NotificationController.Instance = null;
        GameController.showPlanet = false;
        WorldMapController._checkSpawnPoint = false;
        DragHandler.itemBeginDragged = DragHandler.itemClicked = null;
        BuildController._spawned = null;
        BuildController._shouldRaycast = false;
        FirebaseAuth._userIdToVisit = "";
        FirebaseAuth.ss.Clear();
        Scenes.RegisterAll();
        return Host.PersistentDataPath;
    }

    /// <summary>Loads a world scene from a save holding a named, English-speaking character with these items.</summary>
    public static Game World(string scene = "Home", params string[] items)
    {
        Restart();
        var game = new Game { language = "en", isLanguageSet = true };
        game.character.characterName = "Max";
        game.inventoryItems.AddRange(items);
        Game.current = game;
        SaveLoad.Save();
        Host.LoadScene(scene);
        Host.RunFrame();
        return Game.current;
    }

    public static GameObject Go(string name) => GameObject.Find(name);
    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    public static void Click(string name) => Assert.True(Host.Click(Go(name)), name);
    public static int Count(string item) => Game.current.inventoryItems.Count(i => i == item);

    /// <summary>The item objects in the player's inventory slots.</summary>
    public static GameObject[] InventoryItems() =>
        Find<PlayerInventory>()._slotsGO.transform.Cast<Transform>().Where(s => s.childCount > 0).Select(s => s.GetChild(0).gameObject).ToArray();

    public static void NoErrors() => Assert.Empty(Host.Errors);
}
