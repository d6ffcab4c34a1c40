/*
 * Drives the building feature end to end through clicks, joystick input and frames: listing and
 * buying items in the crafting menu, a preview that follows the ground and is placed while
 * resources last, refusal on overlap and for a second quest board, a roof snapped onto a floor,
 * and a ship shop removed with its ship after a save and reload. Each test starts a world from a
 * flat inventory list built by Items, opens a piece with Craft and reads the preview from
 * BuildController._spawned. Placed pieces are found by name among the children of Enviroment, and
 * every test ends with Play.NoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    /// <summary>
    /// Expands (name, count) pairs into the flat list Play.World takes: Items(("biomass", 2),
    /// ("Iron", 1)) gives biomass, biomass, Iron.
    /// </summary>
    static string[] Items(params (string item, int n)[] items) => items.SelectMany(i => Enumerable.Repeat(i.item, i.n)).ToArray();
    /// <summary>
    /// Matches on buildableObjectName among the ButtonUI children of the crafting list; First
    /// throws if no such entry exists, so the menu must be open and filled.
    /// </summary>
    static ButtonUI Button(string building) => Play.Find<BuildableObjectsConstructor>().container.GetComponentsInChildren<ButtonUI>().First(b => b.buildableObjectName == building);
    static string Text(string name) => Play.Go(name).GetComponent<Text>().text;
    static GameObject Spawned => BuildController._spawned;
    /// <summary>
    /// Only direct children of Enviroment count, matched by name prefix, so "ShipShop_build" and
    /// "ShipShop_platform" stay apart.
    /// </summary>
    static Transform[] Placed(string name) => Play.Go("Enviroment").transform.Cast<Transform>().Where(t => t.name.StartsWith(name)).ToArray();

    // The crafting button, the building's button, then the info window's build (or buy) button.
    static void Craft(string building)
    {
        Play.Click("Crafting_Button");
        Host.RunFrame();
        // Clicking the entry opens its info window, whose LearnOrBuild button then builds or buys
        // the piece.
        Assert.True(Host.Click(Button(building).gameObject));
        Play.Click("LearnOrBuild");
        // After this frame Spawned holds the preview when building was allowed, or stays null, as
        // the tests on short supply and a second quest board check.
        Host.RunFrame();
    }

    /// <summary>
    /// Holds the on-screen joystick at stick for the given time, releases it and runs one more
    /// frame; the callers use (50, 0) to walk right.
    /// </summary>
    static void Walk(Vector2 stick, float seconds)
    {
        Host.HoldJoystick(Play.Find<SimpleJoystick>(), stick);
        Host.RunSeconds(seconds);
        Host.ReleaseJoystick(Play.Find<SimpleJoystick>());
        Host.RunFrame();
    }

    // The grass of the terrain's detail cells whose centre lies within r of p.
    static List<int> Grass(Vector3 p, float r)
    {
        TerrainData d = Terrain.activeTerrain.terrainData;
        // Cell size comes from the x extent alone, so cells are taken as square: a 200-wide
        // terrain with 100 detail columns gives 2.
        float cell = d.size.x / d.detailWidth;
        // GetDetailLayer returns [row, column], that is [z, x], hence map[z, x] below.
        int[,] map = d.GetDetailLayer(0, 0, d.detailWidth, d.detailHeight, 0);
        var cells = new List<int>();
        for (int z = 0; z < d.detailHeight; z++)
            for (int x = 0; x < d.detailWidth; x++)
                if (new Vector2((x + 0.5f) * cell - p.x, (z + 0.5f) * cell - p.z).magnitude <= r) cells.Add(map[z, x]);
        // An empty list means no cell centre lies in range, and Assert.All passes on an empty
        // list, which is why the build test also asserts NotEmpty.
        return cells;
    }

    [Fact]
    public void CraftingMenuListsByLevelAndBuysAnUnlockedItemWithGold()
    {
        // Ten biomass and one Iron: enough biomass for a chest but one Iron short, as the end of
        // the test checks.
        Play.World("Home", Items(("biomass", 10), ("Iron", 1)));
        Game.current.playerGold = 400;
        Play.Click("Crafting_Button");
        Host.RunFrame();
        ButtonUI[] list = Play.Find<BuildableObjectsConstructor>().container.GetComponentsInChildren<ButtonUI>();
        Assert.Equal("Lantern", list.Last().GetComponentInChildren<Text>().text);    // level 5, after the level-1 ones
        // Grey marks an entry not yet bought, white one that can be built.
        Assert.Equal(Color.gray, Button("ItemShop_build").GetComponent<Image>().color);
        Assert.Equal(Color.white, Button("Chest_build").GetComponent<Image>().color);

        // Locked above the character's level: level and price, no buy button.
        Host.Click(Button("Lantern_build").gameObject);
        Assert.Equal("Unlocked at level : 5\nGold : 2000", Text("Resources"));
        Assert.Null(Play.Go("LearnOrBuild"));

        // Locked at the level: price and a buy button; too little gold buys nothing.
        Host.Click(Button("ItemShop_build").gameObject);
        Assert.Equal("Gold : 500", Text("Resources"));
        Play.Click("LearnOrBuild");
        // 400 is below the 500 price, so the gold is untouched.
        Assert.Equal(400, Game.current.playerGold);
        Game.current.playerGold = 600;
        Play.Click("LearnOrBuild");
        Host.RunFrame();
        // 600 − 500 = 100 after the purchase; the same button now reads Build and lists the shop's
        // own needs.
        Assert.Equal(100, Game.current.playerGold);
        Assert.Equal("Build", Play.Go("LearnOrBuild").GetComponentInChildren<Text>().text);
        Assert.Equal(" Iron <color=#ff0000>1 </color>/ 3, Stone <color=#ff0000>0 </color>/ 3", Text("Resources"));
        Assert.Equal(Color.white, Button("ItemShop_build").GetComponent<Image>().color);

        // Held / needed, green when enough, red when short; short of iron, build does nothing.
        Host.Click(Button("Chest_build").gameObject);
        Assert.Equal("Chest", Text("Name"));
        // A chest needs 10 biomass and 2 Iron: the 10 biomass held suffice (green), the 1 Iron
        // does not (red).
        Assert.Equal(" Biomass <color=#00b200>10 </color>/ 10, Iron <color=#ff0000>1 </color>/ 2", Text("Resources"));
        Play.Click("LearnOrBuild");
        Host.RunFrame();
        // A refused build spawns no preview and leaves the crafting window open.
        Assert.Null(Spawned);
        Assert.NotNull(Play.Go("CraftingUI"));
        Play.NoErrors();
    }

    [Fact]
    public void PreviewFollowsTheGroundIsRefusedOnOverlapAndIsPlacedWhileResourcesLast()
    {
        // 21 biomass and 4 Iron pay for exactly two chests at 10 biomass and 2 Iron each: 21 → 11
        // → 1 and 4 → 2 → 0.
        Play.World("Home", Items(("biomass", 21), ("Iron", 4)));
        Craft("Chest_build");
        GameObject first = Spawned;
        Assert.NotNull(Play.Go("BuildUI"));
        Assert.Null(Play.Go("CraftingUI"));
        Walk(new Vector2(50, 0), 0.5f);    // the player turns and walks right: the preview follows the ground ahead
        // x past 55 shows the preview moved with the player; y within 0.05 of 0 keeps it on the
        // ground.
        Assert.True(first.transform.position.x > 55 && Mathf.Abs(first.transform.position.y) < 0.05f, first.transform.position.ToString());
        // The preview alone cuts nothing: every detail cell within 2 still holds 1.
        Assert.All(Grass(first.transform.position, 2), g => Assert.Equal(1, g));

        Play.Click("Build");
        Host.RunFrame();
        Assert.Equal(first.transform, Placed("Chest_build").Single());
        Assert.Equal(20, Game.current.character.characterXP);
        // Building pays 20 XP and takes the chest's cost: 21 − 10 = 11 biomass and 4 − 2 = 2 Iron.
        Assert.Equal((11, 2), (Play.Count("biomass"), Play.Count("Iron")));
        Assert.NotEmpty(Grass(first.transform.position, 2));
        Assert.All(Grass(first.transform.position, 2), g => Assert.Equal(0, g));
        // Some grass within 6 still stands, so the cut reaches only near the chest.
        Assert.Contains(1, Grass(first.transform.position, 6));

        // Enough for another: a copy beside it; moved onto the first it is refused.
        GameObject second = Spawned;
        // With resources left a second preview spawns 1.85 to the right of the first, compared to
        // 3 decimal places.
        Assert.Equal(first.transform.position.x + 1.85f, second.transform.position.x, 3);
        for (int i = 0; i < 20; i++) Play.Click("MoveLeft");
        Host.RunFrame();
        Play.Click("Build");
        Assert.Equal("Not able to build here", Text("Text"));
        // The refused copy keeps no parent, unlike placed pieces, which Placed finds under
        // Enviroment.
        Assert.Null(second.transform.parent);
        // Twenty MoveRight clicks undo the twenty MoveLeft ones, then Rotate turns the copy to 90
        // degrees.
        for (int i = 0; i < 20; i++) Play.Click("MoveRight");
        Play.Click("Rotate");
        Host.RunFrame();
        Play.Click("Build");
        Host.RunFrame();
        Assert.Equal(2, Placed("Chest_build").Length);
        Assert.Equal(90, second.transform.eulerAngles.y);
        Assert.Equal((1, 0), (Play.Count("biomass"), Play.Count("Iron")));
        // Nothing is left for a third chest, so no new preview spawns and build mode closes.
        Assert.Null(Spawned);
        Assert.Null(Play.Go("BuildUI"));

        // Saved with the scene, and back (grass cut) after a reload.
        Vector3 at = first.transform.position;
        // The 10.5-second wait lets the game record both chests in sceneObjects as built before
        // the reload.
        Host.RunSeconds(10.5f);
        Assert.Equal(2, Game.current.sceneObjects.Values.Count(s => s.name.StartsWith("Chest_build") && s.wasBuilt));
        Host.LoadScene("Home");
        Host.RunFrame();
        Assert.Equal(2, Placed("Chest_build").Length);
        Assert.All(Grass(at, 2), g => Assert.Equal(0, g));
        Play.NoErrors();
    }

    [Fact]
    public void OnlyOneQuestBuildingAndCancelRemovesThePreview()
    {
        // Resources for two quest boards: the first is placed and build mode closes.
        Play.World("Home", Items(("biomass", 45), ("Iron", 2), ("Stone", 2)));
        Craft("Taskpanel_build");
        Play.Click("Build");
        Host.RunFrame();
        Assert.Single(Placed("Taskpanel_build"));
        Assert.Null(Spawned);
        Assert.Null(Play.Go("BuildUI"));
        // The second board is refused with a message and no preview, though the resources would
        // cover it.
        Craft("Taskpanel_build");
        Assert.Null(Spawned);
        Assert.Equal("Only one quest building allowed", Text("Text"));
        // Closing the crafting window brings the movement controls back.
        Play.Click("CloseCrafting");
        Assert.Null(Play.Go("CraftingUI"));
        Assert.NotNull(Play.Go("Movement"));

        Craft("Floor_build");
        GameObject preview = Spawned;
        Assert.NotNull(preview);
        Play.Click("Cancel");
        Host.RunFrame();
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null, comparing
        // references, would not see.
        Assert.True(preview == null);
        Assert.Null(Play.Go("BuildUI"));
        // The cancelled preview cost nothing: both Stone are still held.
        Assert.Equal(2, Play.Count("Stone"));
        Play.NoErrors();
    }

    [Fact]
    public void RoofSnapsOntoTheFloorAndHidesWhileBuildingOrWithThePlayerUnderIt()
    {
        Play.World("Home", Items(("biomass", 20), ("Stone", 3), ("Iron", 2)));
        // The floor is placed first so that the roof piece has a snap point to show.
        Craft("Floor_build");
        Play.Click("Build");
        Host.RunFrame();
        GameObject floor = Placed("Floor_build").Single().gameObject;

        // A "Snap" piece shows the floor's free snap point; clicking it puts the roof there.
        Craft("Roof_Snap_build");
        GameObject snap = Play.Go("SnapPoint_Roof");
        // The floor's snap point is visible while a Snap piece is being built.
        Assert.True(snap.GetComponent<Renderer>().enabled);
        Assert.True(Host.Click(snap));
        Play.Click("Build");
        Host.RunFrame();
        GameObject roof = Placed("Roof_Snap_build").Single().gameObject;
        // The roof lands 3 above the floor's position.
        Assert.Equal(floor.transform.position + new Vector3(0, 3, 0), roof.transform.position);
        Renderer slab = roof.GetComponent<Renderer>();
        Assert.True(slab.enabled);

        Craft("Chest_build");
        // Build mode for another piece hides the roof slab, and cancelling shows it again.
        Assert.False(slab.enabled);
        Play.Click("Cancel");
        Host.RunFrame();
        Assert.True(slab.enabled);

        // One second forward puts the player under the roof and hides the slab; 1.5 seconds back
        // brings him out and it shows again.
        Walk(new Vector2(0, 50), 1f);
        Assert.False(slab.enabled);
        Walk(new Vector2(0, -50), 1.5f);
        Assert.True(slab.enabled);
        // The collider is still enabled after all this toggling of the renderer.
        Assert.True(roof.GetComponent<Collider>().enabled);
        Play.NoErrors();
    }

    [Fact]
    public void RemovingAShipShopPlatformAsksFirstAndTakesTheShipWithIt()
    {
        Play.World("Home", Items(("Iron", 4), ("Crystal", 1)));
        Craft("ShipShop_build");
        Play.Click("Build");
        Host.RunFrame();
        // One build places two pieces, the ship and its platform.
        GameObject ship = Placed("ShipShop_build").Single().gameObject, platform = Placed("ShipShop_platform").Single().gameObject;

        Assert.True(Host.Click(platform));
        Play.Click("DeleteObject");
        Host.RunFrame();
        // Answering No closes the dialog and removes nothing.
        Assert.True(Host.Click(Play.Find<DialogController>()._noButton.gameObject));
        Host.RunFrame();
        Assert.Null(Play.Find<DialogController>());
        // Unity's == gives true against null for destroyed objects, so != null here means both
        // still exist.
        Assert.True(ship != null && platform != null);

        // Saved and loaded again, the platform still takes its ship with it.
        Play.Find<AutoSave>().saveGame();
        Host.RunFrame();
        // The game restarts reading from the persistent data path, so after the reload the
        // platform's link to its ship must come from the save.
        Play.Restart(Host.PersistentDataPath);
        Host.LoadScene("Home");
        Host.RunFrame();
        ship = Placed("ShipShop_build").Single().gameObject;
        platform = Placed("ShipShop_platform").Single().gameObject;
        Assert.True(Host.Click(platform));
        Play.Click("DeleteObject");
        Assert.True(Host.Click(Play.Find<DialogController>()._yesButton.gameObject));
        Host.RunFrame();
        // Yes removes the ship together with its platform, closes the inventory screen and brings
        // the movement controls back.
        Assert.True(ship == null && platform == null);
        Assert.Null(Play.Find<DialogController>());
        Assert.Null(Play.Go("PlayerInventoryUI"));
        Assert.NotNull(Play.Go("Movement"));

        // The item shop's screen shows without the inventory screen, and its remove button with it.
        GameObject shop = Prefabs.Place(Prefabs.ItemShop, Play.Go("Enviroment").transform, new Vector3(60, 0, 50));
        Host.RunFrame();
        Assert.True(Host.Click(shop));
        Play.Click("DeleteObject");
        Assert.True(Host.Click(Play.Find<DialogController>()._yesButton.gameObject));
        Host.RunFrame();
        Assert.True(shop == null);
        // With the shop gone, its remove button is gone too.
        Assert.Null(Play.Go("DeleteObject"));
        Play.NoErrors();
    }
}
