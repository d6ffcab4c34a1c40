/*
 * Plays Home and Snow, lets AutoSave write the game and then reloads from the same save folder to
 * check what came back: buildings, chest contents and names, production queues, plants, harvested
 * pickups, time away and player position. Home starts a run either on a new save or on an existing
 * folder. PlayedAndSaved builds one known Home state and returns the folder, and the load tests
 * reopen it with Home(path). Some tests edit the saved Game directly and write it back before
 * loading, to fake a log-off in the past. The last test deletes the saves from the options screen
 * and reads the disk again.
 */
using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J7 save and load through AutoSave, SaveLoad and SaveController; J3's arrival in Home.</summary>
public class SaveTests
{
    static Transform Env => GameObject.Find("Enviroment").transform;
    /// <summary>
    /// Single fails the test if the name is missing or appears twice among the Environment
    /// children.
    /// </summary>
    static GameObject Child(string name) => Env.Cast<Transform>().Select(t => t.gameObject).Single(g => g.name == name);
    /// <summary>
    /// Finds a level pickup by its ItemID, so it is found even when it is inactive after being
    /// taken.
    /// </summary>
    static GameObject Pickup(string id) => Env.Cast<Transform>().Select(t => t.gameObject).Single(g => g.GetComponent<ItemID>() != null && g.GetComponent<ItemID>().itemID == id);

    // Starts Home as after a restart on the save folder given (a new game when none).
    static string Home(string path = null)
    {
        bool fresh = path == null;
        // Restart returns the folder in use, which is a new one when none is given.
        path = Play.Restart(path);
        if (fresh)
        {
            // A new game is written before Home loads so the scene finds a named character and a
            // language already set.
            Game.current = new Game { language = "en", isLanguageSet = true };
            Game.current.character.characterName = "Max";
            SaveLoad.Save();
        }
        Host.LoadScene("Home");
        Host.RunFrame();
        return path;
    }

    static GameObject Built(GameObject prefab, Vector3 at)
    {
        GameObject go = Prefabs.Place(prefab, Env, at);
        // setIsBuild runs inside Host.Run so it executes as game code would, marking the object as
        // built and therefore saved.
        Host.Run(() => go.GetComponent<Building>().setIsBuild());
        return go;
    }

    // A game of Home saved by AutoSave: two chests, one with items and a name, a workshop making
    // Steel, a tomato growing in a planter, the level's first Iron pickup taken.
    static string PlayedAndSaved()
    {
        string path = Home();
        GameObject chest = Built(Prefabs.Chest, new Vector3(44, 0, 44));
        Built(Prefabs.Chest, new Vector3(41, 0, 44));
        // Items are added to the save helper's list directly, which is the list the save writes
        // out.
        chest.GetComponent<SaveObjectHelper>()._itemContainerItems.AddRange(new[] { "Iron", "Stone", "Stone" });
        Host.Run(() => chest.GetComponent<ItemContainer>().setUIName("Tools"));
        Built(Prefabs.Workshop, new Vector3(56, 0, 44)).GetComponent<SaveObjectHelper>()._toProduceItems.Add("Steel");
        ProducableBuilding planter = Built(Prefabs.Planter, new Vector3(44, 0, 56)).GetComponent<ProducableBuilding>();
        Host.RunFrame();
        // As a seed queued in the planter's screen (ProductionTests plants through it).
        Host.Run(() =>
        {
            planter._saveObjHelper._toProduceItems.Add("seed_tomato");
            planter.spawnPlantOfType(Prefabs.SeedTomato.GetComponent<InventoryItem>());
        });
        // Standing on the pickup makes it the current pickup target, so the PickUp_Button click
        // takes it.
        Play.Go("PlayerMax").transform.position = Pickup("iron_1").transform.position;
        Host.RunFrame();
        Assert.Equal("Iron", Play.Find<PlayerControllerManager>()._pickupObject.name);
        Play.Click("PickUp_Button");
        Assert.Equal(1, Play.Count("Iron"));
        Host.RunSeconds(9.5f);
        // Before 10 s the autosave has not run, so nothing is on disk yet.
        Assert.Empty(MainMenuTests.Saved().sceneObjects);
        // The 10 s mark is crossed here, so the first autosave writes the state above.
        Host.RunSeconds(0.6f);
        Play.NoErrors();
        return path;
    }

    [Fact]
    public void J7_AutoSaveKeepsBuiltObjectsContentsQueueAndHarvestForTheNextLoad()
    {
        string path = PlayedAndSaved();
        Game saved = MainMenuTests.Saved();
        Assert.Equal("Home", saved.character.scene);
        // Log-off time is stored per scene, under "Home" here.
        Assert.Equal(DateTime.Now.Day, saved.systemDateTimeScene["Home"].logOffSystemTimeDay);
        Assert.True(saved.sceneObjects["iron_1"].wasHarvested);
        // Eight objects were saved from this session in the "Home" scene.
        Assert.Equal(8, saved.sceneObjects.Count);

        Home(path);
        // The named chest is found by position, since both chests have the same name.
        GameObject chest = Env.Cast<Transform>().Single(t => t.position == new Vector3(44, 0, 44)).gameObject;
        Assert.Equal(new[] { "Iron", "Stone", "Stone" }, chest.GetComponent<SaveObjectHelper>()._itemContainerItems);
        Assert.Equal("Tools", chest.GetComponent<ItemContainer>()._itemContainerUIName);
        ProducableBuilding workshop = Child("Workshop_build(Clone)").GetComponent<ProducableBuilding>();
        Assert.Equal(new[] { "Steel" }, workshop._saveObjHelper._toProduceItems);
        // The 30 s Steel has about 10 s already counted, so roughly 20 s remain, with a margin for
        // frames.
        Assert.InRange(workshop._timeToFinishProduce, 18, 21);
        Assert.Single(Env.Cast<Transform>(), t => t.name == "Chest_build(Clone)" && t.position == new Vector3(41, 0, 44));
        Host.RunFrame();
        ProducableBuilding planter = Child("Planter_build(Clone)").GetComponent<ProducableBuilding>();
        Assert.Equal(Child("Plant_tomato(Clone)"), planter._currentPlant);
        Assert.Equal("seed_tomato", planter._currentPlant.GetComponent<Plant>()._produceID);
        // Likewise the tomato's remaining time reflects the seconds already passed before the
        // save.
        Assert.InRange(planter._timeToFinishProduce, 48, 51);
        Assert.False(Pickup("iron_1").activeSelf);
        // Logged off moments ago, so almost no time away is counted.
        Assert.True(Game.current.minusElapsedTime <= 2);
        // Saved again the same day, the pickup stays taken.
        Host.RunSeconds(10.1f);
        Assert.True(MainMenuTests.Saved().sceneObjects["iron_1"].wasHarvested);
        Play.NoErrors();
    }

    [Fact]
    public void J7_ADayAndAnHourAwayBringBackThePickupAndCountAsTimeAway()
    {
        string path = PlayedAndSaved();
        Game saved = MainMenuTests.Saved();
        // Away for 1 day 2 h 3 min 4 s = 86400 + 7200 + 180 + 4 = 93784 s.
        DateTime away = DateTime.Now.AddDays(-1).AddHours(-2).AddMinutes(-3).AddSeconds(-4);
        SystemDateTimeScene t = saved.systemDateTimeScene["Home"];
        (t.logOffSystemTimeYear, t.logOffSystemTimeMonth, t.logOffSystemTimeDay) = (away.Year, away.Month, away.Day);
        (t.logOffSystemTimeHour, t.logOffSystemTimeMinute, t.logOffSystemTimeSecond) = (away.Hour, away.Minute, away.Second);
        // Every saved object is dated to that earlier day, which makes harvested pickups come back
        // on load.
        foreach (SaveObjectData d in saved.sceneObjects.Values) d.logOffSystemTimeDay = away.Day;
        Game.current = saved;
        SaveLoad.Save();

        Home(path);
        // ±2 s allows for the clock running between writing the save and loading it.
        Assert.InRange(Game.current.minusElapsedTime, 93784 - 2, 93784 + 2);
        GameObject iron = Pickup("iron_1");
        Assert.True(iron.activeSelf);
        Assert.False(iron.GetComponent<SaveObjectHelper>().wasHarvested);
        Play.NoErrors();
    }

    [Fact]
    public void J7_AutoSaveRepeatsEvery300SecondsAndEachPlanetKeepsItsOwnObjects()
    {
        // In Snow, objects are saved into sceneObjectsSnow and sceneObjects stays empty.
        Play.World("Snow");
        string path = Application.persistentDataPath;
        Built(Prefabs.Chest, new Vector3(44, 0, 44));
        Host.RunSeconds(10.1f);
        Game saved = MainMenuTests.Saved();
        static int Chests(System.Collections.Generic.Dictionary<string, SaveObjectData> d) => d.Values.Count(o => o.name.StartsWith("Chest"));
        Assert.Equal(("Snow", 1, 0), (saved.character.scene, Chests(saved.sceneObjectsSnow), saved.sceneObjects.Count));
        Built(Prefabs.Chest, new Vector3(41, 0, 44));
        Time.timeScale = 20;    // 0.4 s a frame
        // At time scale 20, 298 game seconds is short of the 300 s autosave period, so the second
        // chest is not saved yet.
        Host.RunSeconds(298 / 20f);
        Assert.Equal(1, Chests(MainMenuTests.Saved().sceneObjectsSnow));
        Host.RunSeconds(4 / 20f);
        // Crossing 300 s repeats the autosave, which now holds both chests.
        Assert.Equal(2, Chests(MainMenuTests.Saved().sceneObjectsSnow));

        Home(path);
        // Home loads its own objects, so the Snow chests do not appear there.
        Assert.DoesNotContain(Env.Cast<Transform>(), t => t.name.StartsWith("Chest"));
        Play.Restart(path);
        Host.LoadScene("Snow");
        Assert.Equal(2, Env.Cast<Transform>().Count(t => t.name == "Chest_build(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void J3_NewCharacterArrivesAboveTheBeaconAndContinuesWhereSaved()
    {
        string path = Play.Restart();
        Host.LoadScene("MainMenu");
        Play.Click("en");
        Play.Click("Play");
        Host.RunSeconds(1);
        Host.Type(Play.Go("Name").GetComponent<InputField>(), "Max");
        Host.RunFrame();
        Play.Click("Create");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 4));
        Host.RunFrame();
        Transform player = Play.Go("PlayerMax").transform;
        // A new character is placed 2 units above the spawn beacon, and the spawn check flag is
        // cleared afterwards.
        Assert.Equal(Play.Find<SpawnBeacon>().transform.position + new Vector3(0, 2, 0), player.position);
        Assert.False(WorldMapController._checkSpawnPoint);

        SimpleJoystick stick = Play.Find<SimpleJoystick>();
        Host.HoldJoystick(stick, new Vector2(50, 0));
        Host.RunSeconds(1);
        Host.ReleaseJoystick(stick);
        Vector3 walked = player.position;
        Assert.NotEqual(new Vector3(60, 2, 60), walked);
        // 10 s gives the first autosave time to write the position after the walk.
        Host.RunSeconds(10);

        Play.Restart(path);
        Host.LoadScene("MainMenu");
        Play.Click("Play");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 4));
        Host.RunFrame();
        // Play from the main menu goes back to the saved scene at the exact saved position.
        Assert.Equal(walked, Play.Go("PlayerMax").transform.position);
        Play.NoErrors();
    }

    [Fact]
    public void J4_TheGameOptionsDeleteTheSaves()
    {
        Play.World("Home", "Iron");
        Play.Click("Options_Button");
        Play.Click("DeleteSaves");
        Host.RunFrame();
        // Emptying the in-memory list first means the check sees only what is read from disk.
        SaveLoad.savedGames.Clear();
        SaveLoad.Load();
        // After deletion the load gives one blank game: no name and no items.
        Assert.Equal("", SaveLoad.savedGames.Single().character.characterName);
        Assert.Empty(SaveLoad.savedGames.Single().inventoryItems);
        Play.NoErrors();
    }
}
