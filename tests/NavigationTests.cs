/*
 * Checks moving between scenes from inside a level: the Options buttons, the NextPlanet dialog,
 * Home's portal, Snow's map exit countdown, the player spawner and the large map camera. Levels
 * are prepared by Play.World with a scene and starting inventory. YesAndLoad is the shared ending
 * of every confirmation. It first checks that opening the dialog already saved the game, then
 * presses Yes and follows the loading bar until the target scene is active. Its save check only
 * passes when the level was started as Play.World("Home", "Iron").
 */
using System.Linq;
using CnControls;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NavigationTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    static DialogController Dialog => Play.Find<DialogController>();

    // Yes in the open dialog: the game saved (scene, items) and the loading bar runs until the scene is in.
    static void YesAndLoad(string scene)
    {
        Game saved = MainMenuTests.Saved();
        // The game must save before the dialog asks, so the file already holds the level's scene
        // and the Iron the world started with.
        Assert.True(saved.character.scene == "Home" && saved.inventoryItems.Contains("Iron"));
        Assert.True(Host.Click(Dialog._yesButton.gameObject));
        GameController game = Play.Find<GameController>();
        Assert.True(game._loadingUI.activeSelf);
        // Two frames let the loader move the slider above 0 before it is checked; the scene then
        // has up to 2 s to become active.
        Host.RunFrame();
        Host.RunFrame();
        Assert.True(game.slider.gameObject.activeSelf && game.slider.value > 0);
        Assert.True(Host.RunUntil(() => Scene == scene, 2));
    }

    static bool OnWorldMap()
    {
        // After three seconds of easing, being within 0.05 units of WorldMapCamPos counts as on
        // the world map.
        Host.RunSeconds(3);
        return Vector3.Distance(Camera.main.transform.position, Play.Go("WorldMapCamPos").transform.position) < 0.05f;
    }

    static void Options(string button)
    {
        Play.World("Home", "Iron");
        Play.Click("Options_Button");
        Play.Click(button);
        YesAndLoad("MainMenu");
    }

    [Fact]
    public void J26_WorldMapButtonShowsAnAdThenOpensTheMenuOnTheWorldMap()
    {
        Options("WorldMap");
        // The ad's log entry must come before the scene-loaded entry; the lower bound of 0 also
        // fails when the ad entry is missing, since IndexOf gives -1.
        Assert.InRange(Host.Logs.IndexOf("ad shown: video"), 0, Host.Logs.IndexOf("[scene] MainMenu loaded"));
        Assert.True(OnWorldMap());
        Play.NoErrors();
        // The premium flag is static, so finally resets it even when an assertion fails and keeps
        // it from carrying into later tests.
        try
        {
            BuildSettings._isPremium = true;
            Options("WorldMap");
            Assert.DoesNotContain("ad shown: video", Host.Logs);
            Assert.True(OnWorldMap());
        }
        finally { BuildSettings._isPremium = false; }
        Options("Menu");
        // Menu returns to the main menu with the camera away from the world map anchor.
        Assert.False(OnWorldMap());
        Play.NoErrors();
    }

    // The player steps into a trigger of the level (Home's portal, Snow's map exit).
    static void Enter(string trigger)
    {
        // Teleports the player onto the trigger; one frame lets the trigger react.
        Play.Go("PlayerMax").transform.position = Play.Go(trigger).transform.position;
        Host.RunFrame();
    }

    static void Walk()
    {
        SimpleJoystick stick = Play.Find<SimpleJoystick>();
        // Holding the stick right for a second walks the player out of the trigger.
        Host.HoldJoystick(stick, new Vector2(50, 0));
        Host.RunSeconds(1);
        Host.ReleaseJoystick(stick);
        Host.RunFrame();
    }

    [Fact]
    public void NextPlanetSavesBeforeItsDialogAndThePortalAsksAndLeavingClosesIt()
    {
        Play.World("Home", "Iron");
        Play.Click("Options_Button");
        Play.Click("NextPlanet");
        Assert.Equal("Home", MainMenuTests.Saved().character.scene);
        Assert.True(Host.Click(Dialog._noButton.gameObject));
        Host.RunFrame();
        Assert.Null(Dialog);
        Play.Click("NextPlanet");
        YesAndLoad("Home_Two");

        // Home's portal to Snow.
        Play.World("Home", "Iron");
        Play.Click("Options_Button");
        Play.Click("Save");
        Enter("Portal");
        // Entering the portal opens its dialog; walking away must close it without a choice.
        Assert.Equal("Enter the portal?", Dialog._title.text);
        Walk();
        Assert.Null(Dialog);
        Enter("Portal");
        YesAndLoad("Snow");
        Play.NoErrors();
    }

    [Fact]
    public void MapExitCountsDownUnlessThePlayerLeavesAndSpawnerCreatesPlayerMax()
    {
        Play.World("Snow");
        Enter("MapExit");
        // The countdown starts at 5 and reads 3 after 2.5 s. Leaving stops it, so 4 s later the
        // scene is still Snow. Re-entering restarts the full 5 s: still Snow at 4.9 s and MainMenu
        // by 5.1 s.
        Assert.Equal("Exiting map in 5...", NotificationController.Instance._notificationText.text);
        Host.RunSeconds(2.5f);
        Assert.Equal("Exiting map in 3...", NotificationController.Instance._notificationText.text);
        Walk();
        Host.RunSeconds(4);
        Assert.Equal("Snow", Scene);
        Enter("MapExit");
        Host.RunSeconds(4.9f);
        Assert.Equal("Snow", Scene);
        Host.RunSeconds(0.2f);
        Assert.Equal("MainMenu", Scene);
        Play.NoErrors();

        // The test builds this scene with only a spawn location and a spawner holding the Player
        // prefab. This checks that the spawner alone puts PlayerMax at that location.
        Host.RegisterScene("Spawn", () =>
        {
            Build.Go("PlayerSpawnLoc").transform.position = new Vector3(5, 1, 7);
            Build.Go<PlayerSpawner>("Spawner")._player = Build.Prefab("Player");
        });
        Host.LoadScene("Spawn");
        Assert.Equal(new Vector3(5, 1, 7), Play.Go("PlayerMax").transform.position);
    }

    [Fact]
    public void J27_LargeMapFreesTheMapCameraAndCloseRestoresItsFirstViewAndLocksIt()
    {
        Play.World("Home");
        GameObject mapCam = Play.Go("MapCamera");
        Camera cam = mapCam.GetComponent<Camera>();
        Vector3 start = cam.transform.position;
        // Two rounds show the reset holds every time the map opens, not only the first time.
        for (int i = 1; i <= 2; i++)
        {
            Play.Click("Map_Button");
            Host.RunFrame();
            Assert.Equal(RigidbodyConstraints.None, mapCam.GetComponent<Rigidbody>().constraints);
            Assert.True(mapCam.GetComponent<FingersScript>().enabled && mapCam.GetComponent<DemoScriptZoomPanCamera>().enabled);
            cam.transform.position += new Vector3(30, 0, 10);    // the player pans and zooms
            cam.orthographicSize = 20;
            Play.Click("Close");
            Assert.Null(Play.Go("LargeMap"));
            Assert.Equal(start, cam.transform.position);
            // The map camera must return to size 5 on close, whatever zoom the player left.
            Assert.Equal(5f, cam.orthographicSize);
            Assert.Equal(RigidbodyConstraints.FreezeAll, mapCam.GetComponent<Rigidbody>().constraints);
            Assert.False(mapCam.GetComponent<FingersScript>().enabled || mapCam.GetComponent<DemoScriptZoomPanCamera>().enabled);
        }
        Play.NoErrors();
    }
}
