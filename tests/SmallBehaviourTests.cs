/*
 * Exercises small game behaviours, either inside a world scene loaded by Play.World or inside a
 * one-off scene built by the Scene helper. Each test drives frames, seconds or input through Host
 * and then asserts on component state. Scene replaces Game.current with a fresh Game and sets its
 * character level and purchased item names before it registers and loads the build callback, so
 * objects built in the callback see that state when their Awake and Start run. Every test ends
 * with Play.NoErrors after its assertions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J35: the game's small behaviours, in the world scenes or in a small scene of their own.</summary>
public class SmallBehaviourTests
{
    // A scene of its own, loaded as the engine loads one, so Awake/Start run as in the game.
    static void Scene(Action build, int level = 1, params string[] purchased)
    {
        Play.Restart();
        // Game.current is filled before LoadScene because the build callback only runs inside the
        // load, and the components it creates may read the level and purchase list as they start.
        Game.current = new Game();
        Game.current.character.characterLevel = level;
        Game.current.unlockedItemsPurchased.AddRange(purchased);
        Host.RegisterScene("Small", build);
        // Callers can assert straight after this returns, on objects captured by the callback, as
        // the tests below do.
        Host.LoadScene("Small");
    }

    /// <summary>
    /// Transform.eulerAngles reports angles in [0, 360), so a turn of -50 degrees reads as 310;
    /// this maps such values back into (-180, 180], and 310 becomes -50.
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    /// <summary>
    /// The default position is Vector3.zero, the origin.
    /// </summary>
    static T Go<T>(string name, Vector3 position = default) where T : Component
    {
        T c = Build.Go<T>(name);
        c.transform.position = position;
        return c;
    }

    [Fact]
    public void EveryButtonClicksButShootAndPickUp()
    {
        Play.World("Home");
        UIHelper helper = Play.Find<UIHelper>();
        AudioSource sound = helper.GetComponent<AudioSource>();
        // The shoot button is clicked first and must leave lastPlayed null, so only the later
        // inventory click can set it to the helper's _buttonSound.
        Play.Click("Shoot_Button");
        Assert.Null(sound.lastPlayed);
        Play.Click("Inventory_Button");
        Assert.Same(helper._buttonSound, sound.lastPlayed);

        // A second, built scene checks that PickUp_Button and Shoot_Button stay silent there too.
        // Later is built only after the scene has loaded, is clicked as well, and the helper's
        // source must still have played nothing.
        Scene(() =>
        {
            Go<UIHelper>("_UIHelper").gameObject.AddComponent<AudioSource>();
            Build.Button("PickUp_Button", null);
            Build.Button("Shoot_Button", null);
        });
        Build.Button("Later", null);
        Assert.All(new[] { "PickUp_Button", "Shoot_Button", "Later" }, b => Play.Click(b));
        Assert.Null(Play.Find<UIHelper>().GetComponent<AudioSource>().lastPlayed);
        Play.NoErrors();
    }

    [Fact]
    public void WorldScreensStartHidden()
    {
        Play.World("Home");
        // One frame runs first. Play.Go must then return null for the three inventory and stats
        // screens while Movement is still found.
        Host.RunFrame();
        Assert.All(new[] { "PlayerInventoryUI", "InventoryUI", "PlayerStatsUI" }, n => Assert.Null(Play.Go(n)));
        Assert.NotNull(Play.Go("Movement"));
        Play.NoErrors();
    }

    [Fact]
    public void TextFadesInOverItsDuration()
    {
        FadeObj black = null, gold = null;
        Scene(() =>
        {
            black = Go<Text>("Black").gameObject.AddComponent<FadeObj>();
            black.isBlack = true;
            gold = Go<Text>("Gold").gameObject.AddComponent<FadeObj>();
        });
        Host.RunSeconds(2.5f);
        // 2.5 seconds in, the black text's alpha must round to 0.5 at one decimal place. The
        // colour checks reuse the current alpha, so only the RGB part is compared: black for
        // isBlack, a fixed gold otherwise.
        Assert.Equal(0.5f, black.sprite.color.a, 1);
        Assert.Equal(new Color(0, 0, 0, black.sprite.color.a), black.sprite.color);
        Assert.Equal(new Color(1, 216f / 255f, 0, gold.sprite.color.a), gold.sprite.color);
        // Three more seconds, 5.5 in total, must leave the alpha at exactly 1, so the fade ends at
        // full opacity.
        Host.RunSeconds(3);
        Assert.Equal(1f, gold.GetComponent<Text>().color.a);
        Play.NoErrors();
    }

    [Fact]
    public void SpriteFacesTheMainCamera()
    {
        SpriteLookatCamera sprite = null;
        Scene(() =>
        {
            Build.MainCamera().transform.position = new Vector3(10, 5, 0);
            sprite = Go<SpriteLookatCamera>("Icon", new Vector3(0, 5, 0));
        });
        // Assert.True with == is used because Vector3's operator compares approximately. With the
        // camera at x 10 on the sprite's height, forward points along +x; after the camera moves
        // to z -10 and a frame runs, it must face -z.
        Assert.True(sprite.transform.forward == Vector3.right);
        Camera.main.transform.position = new Vector3(0, 5, -10);
        Host.RunFrame();
        Assert.True(sprite.transform.forward == Vector3.back);
        Play.NoErrors();
    }

    [Fact]
    public void ShipTurnsBackEveryThreeSeconds()
    {
        SpaceShipRotate ship = null;
        Scene(() => (ship = Go<SpaceShipRotate>("Ship")).yAng = 1);
        float Yaw() => Signed(ship.transform.eulerAngles.y);
        // yAng is 1, and the yaw must fall by roughly 45 to 50 degrees a second: about -48 after
        // one second, about -148 after three. One second after that it is back near -100, so the
        // turn has reversed. The ranges leave room for frame timing.
        Host.RunSeconds(1);
        float first = Yaw();
        Assert.InRange(first, -50, -45);
        Host.RunSeconds(2);
        Assert.InRange(Yaw(), -150, -145);
        Host.RunSeconds(1);
        Assert.InRange(Yaw(), -105, -95);
        Play.NoErrors();
    }

    [Fact]
    public void ObjectTurnsWithTheMouseDrag()
    {
        rotObj obj = null, noCollider = null;
        Scene(() =>
        {
            obj = Go<rotObj>("Model");
            obj.gameObject.AddComponent<BoxCollider>();
            noCollider = Go<rotObj>("Flat");
        });
        Host.SetAxis("Mouse X", 10);
        Assert.True(Host.MouseDrag(obj.gameObject));
        // -400 * Deg2Rad is about -6.98 degrees, the expected yaw after a drag with Mouse X at 10.
        Assert.Equal(-400 * Mathf.Deg2Rad, Signed(obj.transform.eulerAngles.y), 3);
        // Mouse X is reset first so the second drag turns the model only about x.
        Host.SetAxis("Mouse X", 0);
        Host.SetAxis("Mouse Y", 10);
        Assert.True(Host.MouseDrag(obj.gameObject));
        Assert.Equal(-400 * Mathf.Deg2Rad, Signed(obj.transform.eulerAngles.x), 3);
        // Flat has no collider, so the drag must report false and its rotation must stay the
        // identity.
        Assert.False(Host.MouseDrag(noCollider.gameObject));
        Assert.True(noCollider.transform.rotation == Quaternion.identity);
        Play.NoErrors();
    }

    [Fact]
    public void DoorOpensWhenThePlayerEntersAndClosesWhenHeLeaves()
    {
        // Home's door.
        Play.World("Home");
        GameObject door = Play.Go("Door"), player = Play.Go("PlayerMax");
        // Standing the player on the door and running one frame must fire openDoor and play the
        // prefab's _openDoor clip, compared by reference. Stepping 10 units along x adds doorClose
        // after it.
        player.transform.position = door.transform.position;
        Host.RunFrame();
        Assert.Equal(new[] { "openDoor" }, door.GetComponent<Animator>().triggers);
        Assert.Same(Prefabs.Door.GetComponent<DoorOpen>()._openDoor, door.GetComponent<AudioSource>().lastPlayed);
        player.transform.position += new Vector3(10, 0, 0);
        Host.RunFrame();
        Assert.Equal(new[] { "openDoor", "doorClose" }, door.GetComponent<Animator>().triggers);
        Play.NoErrors();
    }

    [Fact]
    public void ItemsUnlockWhenBoughtAndTheLevelIsReached()
    {
        UnlockableItem bought = null, tooHigh = null, notBought = null, later = null, byManager = null;
        UnlockableItem Item(string name, int level)
        {
            UnlockableItem u = Go<UnlockableItem>(name);
            u._unlockedAtLevel = level;
            return u;
        }
        Scene(() =>
        {
            bought = Item("Lantern_build", 2);
            tooHigh = Item("Tower_build", 5);
            notBought = Item("Shop_build", 1);
            later = Item("Bridge_build", 1);
            later.gameObject.SetActive(false);
            // The manager applies the rule to items whose own Start does not run.
            byManager = Item("Gate_build", 3);
            byManager._purchased = true;
            byManager.enabled = false;
            Build.Go<UnlockManager>("_UnlockManager");
        }, 3, "Lantern_build", "Tower_build");
        // Level 3 with Lantern_build and Tower_build bought: Lantern (level 2) unlocks, Tower
        // (level 5) stays locked though purchased, and Shop, not bought, stays locked.
        Assert.False(bought._isLocked);
        Assert.True(tooHigh._purchased);
        Assert.True(tooHigh._isLocked);
        Assert.True(notBought._isLocked);
        Assert.False(byManager._isLocked);

        // Bridge was inactive at load. Its purchase is added before it is activated, and it must
        // unlock on activation.
        Game.current.unlockedItemsPurchased.Add("Bridge_build");
        later.gameObject.SetActive(true);
        Assert.False(later._isLocked);
        Play.NoErrors();
    }

    [Fact]
    public void WaypointsAreTheChildrenInOrder()
    {
        Waypoints path = null;
        Scene(() =>
        {
            path = Go<Waypoints>("Path");
            // pointsEditor gets two slots while the path has three children, and points must hold
            // only the first two children in order.
            path.pointsEditor = new Transform[2];
            foreach (string n in new[] { "A", "B", "C" }) Build.Go(n, path.gameObject);
        });
        Assert.Equal(new[] { "A", "B" }, path.points.Select(p => p.name));
        Play.NoErrors();
    }

    [Fact]
    public void RoomSpawnsOneItemAtEachSpot()
    {
        RoomItemSpawn room = null;
        Scene(() =>
        {
            room = Go<RoomItemSpawn>("Room");
            room._itemsToSpawn = new[] { Prefabs.Iron, Prefabs.Stone };
            room._spawnLocations = new[] { new Vector3(1, 0, 2), new Vector3(5, 1, 5) }.Select(p => { Transform t = Build.Go("Spot").transform; t.position = p; return t; }).ToArray();
        });
        foreach (Transform spot in room._spawnLocations)
        {
            // Single throws unless each spot holds exactly one child. Instantiate names it after
            // its prefab with "(Clone)", and it must sit at the spot's position.
            Transform item = spot.Cast<Transform>().Single();
            Assert.Contains(item.name, new[] { "Iron(Clone)", "Stone(Clone)" });
            Assert.Equal(spot.position, item.position);
        }
        Play.NoErrors();
    }
}
