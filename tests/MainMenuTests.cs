/*
 * Drives the main menu scene through its journeys and checks both the screen and what reaches the
 * save file. The journeys are language choice, the intro, camera moves, character creation, play
 * and deleting saves. A static constructor loads the English strings once, so expected texts come
 * from the same key-value data the game translates with. Each test begins with Start, which
 * restarts the game and loads a scene. Passing the returned folder back into Start stands for a
 * second launch on the same device. Saved reads the file without disturbing the live save list, so
 * assertions see only what was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MainMenuTests
{
    /// <summary>
    /// Maps each English key to its text; the other test classes share it through MainMenuTests.En,
    /// and it is filled once in the static constructor.
    /// </summary>
    internal static readonly Dictionary<string, string> En = new Dictionary<string, string>();
    static MainMenuTests()
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "en.json"));
        // TryAdd keeps the first value when a key appears twice in en.json, so a duplicate key
        // does not throw during type initialization, which would fail every test in the class.
        foreach (LocalizationItem i in JsonUtility.FromJson<LocalizationData>(json).items) En.TryAdd(i.key, i.value);
    }

    // A start of the game as after a restart: statics back, the save folder kept when given.
    internal static string Start(string path = null, string scene = "MainMenu")
    {
        Play.Restart(path);
        // Passing null skips the scene load and only resets the game state.
        if (scene != null) Host.LoadScene(scene);
        // Later calls hand this folder back as path to start again on the same save.
        return Host.PersistentDataPath;
    }

    internal static WorldMapController Map => UnityEngine.Object.FindObjectOfType<WorldMapController>();
    static string SceneName => SceneManager.GetActiveScene().name;

    // What the save file holds now.
    internal static Game Saved()
    {
        // Swaps in an empty list so that what Load puts there comes only from the file, then takes
        // the first game. The live list is put back afterwards, so the check does not change later
        // saves; if the file holds no game, the index throws.
        List<Game> live = SaveLoad.savedGames;
        SaveLoad.savedGames = new List<Game>();
        SaveLoad.Load();
        Game g = SaveLoad.savedGames[0];
        SaveLoad.savedGames = live;
        return g;
    }

    static void EasesTo(string anchor)
    {
        // Three seconds are allowed for the camera's ease. Within 0.05 units of the anchor object
        // counts as arrived, and the anchor name is the failure message.
        Host.RunSeconds(3);
        Assert.True(Vector3.Distance(Camera.main.transform.position, Go(anchor).transform.position) < 0.05f, anchor);
    }

    static void AllTextsShow(Func<string, string> expected)
    {
        // Every TranslationItem in the scene must show expected(key); with k => k, the
        // untranslated key itself is expected.
        foreach (TranslationItem t in UnityEngine.Object.FindObjectsOfType<TranslationItem>())
            Assert.Equal(expected(t.translationKey), t.GetComponent<Text>().text);
    }

    [Fact]
    public void J1_LanguageChoiceTranslatesTheMenuAndIsKeptForTheNextStart()
    {
        string path = Start();
        // On a first start the language picker is active and no intro text exists yet.
        Assert.True(Go("LangSelect").activeSelf);
        Assert.Null(Go("Text1"));
        Click("en");
        Assert.Null(Go("LangSelect"));
        AllTextsShow(k => En[k]);
        // The choice must be on disk, not only in memory, because the second Start below reads it
        // back.
        Assert.Equal("en", Saved().language);
        Assert.True(Saved().isLanguageSet);

        // Restarting with the same folder must skip the picker and translate at once from the
        // saved language.
        Start(path);
        Assert.Null(Go("LangSelect"));
        AllTextsShow(k => En[k]);
        // Text1 appears between 0.9 s and 1.1 s, as the J2 timeline asserts, so 1.1 s is enough.
        Host.RunSeconds(1.1f);
        // J33: a text shown later translates itself on Start.
        Assert.Equal(En["intro.text.one.label"], Go("Text1").GetComponent<Text>().text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J1_UnknownLanguageKeepsTheTextsAndStillStartsTheIntro()
    {
        Start();
        // An unknown code still closes the picker and starts the intro; with no translations for
        // it, each text must equal its key.
        Host.Run(() => Map.selectLang("xx"));
        AllTextsShow(k => k);
        Assert.Null(Go("LangSelect"));
        Host.RunSeconds(1.1f);
        Assert.NotNull(Go("Text1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J2_IntroShowsTextsInTurnThenContinueEasesTheCameraBetweenAnchors()
    {
        Start();
        Click("en");
        Vector3 start = Camera.main.transform.position;
        // The three arrays run in step: after waits[i] more seconds, shown[i] must exist and
        // next[i] must not yet. Cumulative times are 0.9, 1.1, 5.9, 6.1, 10.9, 11.1, 15.9 and
        // 16.1. So Text1 appears between 0.9 and 1.1 s, Text2 between 5.9 and 6.1, Text3 between
        // 10.9 and 11.1, and Continue between 15.9 and 16.1.
        float[] waits = { 0.9f, 0.2f, 4.8f, 0.2f, 4.8f, 0.2f, 4.8f, 0.2f };
        string[] shown = { null, "Text1", null, "Text2", null, "Text3", null, "Continue" };
        string[] next = { "Text1", "Text2", "Text2", "Text3", "Text3", "Continue", "Continue", null };
        for (int i = 0; i < waits.Length; i++)
        {
            Host.RunSeconds(waits[i]);
            if (shown[i] != null) Assert.NotNull(Go(shown[i]));
            if (next[i] != null && next[i] != shown[i]) Assert.Null(Go(next[i]));
        }
        // The camera must stay put for the whole intro; it only moves after Continue.
        Assert.Equal(start, Camera.main.transform.position);

        Click("Continue");
        Assert.True(Saved().introViewed);
        EasesTo("MainMenuCamPos");
        Click("Settings");
        EasesTo("SettingsCamPos");
        Click("Language");
        Assert.NotNull(Go("LangSelect"));
        Click("Back");
        EasesTo("MainMenuCamPos");
        // No button is clicked here; toWorldsMap is called on the controller directly.
        Host.Run(() => Map.toWorldsMap());
        EasesTo("WorldMapCamPos");
        Click("Planet_Two");
        EasesTo("WorldMapCamPosPlanetTwo");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J2_NextStartGoesToTheMenuOrOnceToTheWorldMap()
    {
        string path = Start();
        Click("en");
        // Marks the intro viewed directly, so the next start goes to the menu instead of the
        // intro.
        Host.Run(() => Map.introViewd());
        Start(path);
        EasesTo("MainMenuCamPos");
        // Back from a game scene to the world map: shown once.
        GameController.showPlanet = true;
        Host.LoadScene("MainMenu");
        Assert.False(GameController.showPlanet);
        EasesTo("WorldMapCamPos");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J3_NewCharacterIsNamedDressedAndHomeLoadsWithTheLoadingBar()
    {
        Start();
        Click("en");
        Click("Play");
        EasesTo("CharSelectCamPos");
        // One frame after typing lets the input's change reach Game.current before the name is
        // checked.
        Host.Type(Go("Name").GetComponent<InputField>(), "Max");
        Host.RunFrame();
        Assert.Equal("Max", Game.current.character.characterName);
        Click("armor_red");
        Assert.Equal("armor_red", Game.current.character.armourName);
        Assert.Equal("armor_red", Go("HeadArmor").GetComponent<Renderer>().sharedMaterial.name);

        Click("Create");
        // Create must set the spawn point flag and save the named character before the scene
        // changes.
        Assert.True(WorldMapController._checkSpawnPoint);
        Assert.Equal("Max", Saved().character.characterName);
        // The loading bar must not exist at 2.9 s and must appear within 0.2 s more. Its slider
        // must be above 0 before Home becomes active.
        Host.RunSeconds(2.9f);
        Assert.Null(Go("LoadingSlider"));
        Assert.True(Host.RunUntil(() => Go("LoadingSlider") != null, 0.2f));
        Assert.True(Go("LoadingSlider").GetComponent<Slider>().value > 0);
        Assert.True(Host.RunUntil(() => SceneName == "Home", 0.2f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J3_EmptyNameIsRefusedWithANotification()
    {
        Start();
        Click("en");
        Click("Create");
        Assert.Equal(En["username.required"], Go("Canvas/Notifications/Panel/Text").GetComponent<Text>().text);
        // Four seconds later the scene is still MainMenu and the flag unset, so nothing was
        // started.
        Host.RunSeconds(4);
        Assert.Equal("MainMenu", SceneName);
        Assert.False(WorldMapController._checkSpawnPoint);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J3_PlayWithANameGoesToTheWorldMapOrLoadsTheSavedScene()
    {
        string path = Start();
        Click("en");
        // Host.Run executes inside the game, so a named character is saved; after the restart,
        // Play goes to the world map instead of character select.
        Host.Run(() => { Game.current.character.characterName = "Max"; SaveLoad.Save(); });
        Start(path);
        Click("Play");
        EasesTo("WorldMapCamPos");
        // With a scene on the live character, the second Play saves it and loads that scene within
        // 3.2 s, without a spawn point check.
        Game.current.character.scene = "Home";
        Click("Play");
        Assert.Equal("Home", Saved().character.scene);
        Assert.True(Host.RunUntil(() => SceneName == "Home", 3.2f));
        Assert.False(WorldMapController._checkSpawnPoint);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J4_DeleteSavesAsksAndYesEmptiesTheSave()
    {
        string path = Start();
        Click("en");
        Host.Run(() => { Game.current.character.characterName = "Max"; SaveLoad.Save(); });
        Start(path);
        Click("DeleteSaves");
        // One frame lets the dialog fill its description; No must close it and leave the save
        // intact.
        Host.RunFrame();
        Assert.Equal(En["delete.saves.question"], Go("Desc").GetComponent<Text>().text);
        Click("No");
        Host.RunFrame();
        Assert.Null(Go("Dialog(Clone)"));
        Assert.Equal("Max", Saved().character.characterName);

        Click("DeleteSaves");
        // Yes must clear the character name and the language flag in the file, so Play then leads
        // to character select as for a new player.
        Click("Yes");
        Host.RunFrame();
        Assert.Null(Go("Dialog(Clone)"));
        Game saved = Saved();
        Assert.Equal("", saved.character.characterName);
        Assert.False(saved.isLanguageSet);
        Click("Play");
        EasesTo("CharSelectCamPos");
        Assert.Empty(Host.Errors);
    }
}
