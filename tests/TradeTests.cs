/*
 * Tests item containers, a ship shop and an item shop in the Home world through their UI. Saved
 * writes objects into Game.current.sceneObjects, saves, reloads Home and returns Enviroment's
 * children without ItemID, so each container starts from saved cargo. The slot helpers read item
 * objects, whose names start with their id and '&', from the container's and the player's slot
 * parents. Open clicks an object and runs two frames, Close clicks Close, and Move drags an item
 * into the first empty slot on the other side. Tests then compare the shown stacks, the
 * container's saved list and Game.current's inventory and gold.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J20 item containers, J21 ship shop, J22 item shop.</summary>
public class TradeTests
{
    /// <summary>Loads Home from a save whose scene holds these objects (prefab, position, saved cargo); the player holds items.</summary>
    static GameObject[] Saved((string prefab, Vector3 at, string[] cargo)[] objects, params string[] items)
    {
        Play.World("Home", items);
        int n = 0;
        foreach (var (prefab, at, cargo) in objects)
            Game.current.sceneObjects[prefab + n++] = new SaveObjectData { name = prefab, x = at.x, y = at.y, z = at.z, wasBuilt = true, _itemContainerItems = cargo.ToList() };
        // Saving and reloading makes the objects come from the save data rather than from the
        // test; one frame runs before the search.
        SaveLoad.Save();
        Host.LoadScene("Home");
        Host.RunFrame();
        return Play.Go("Enviroment").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.GetComponent<ItemID>() == null).ToArray();    // not the level's pick-ups
    }

    static Transform Cargo => Play.Find<ItemContainerUI>()._slotsGOItemCont.transform;
    static Transform PlayerSlots => Play.Find<PlayerInventory>()._slotsGO.transform;
    static GameObject[] Items(Transform slots) => slots.Cast<Transform>().Where(s => s.childCount > 0).Select(s => s.GetChild(0).gameObject).ToArray();
    /// <summary>
    /// Matching the id plus '&amp;' stops "Iron" from matching any longer id that begins with it;
    /// First throws when no item has the id.
    /// </summary>
    static GameObject Item(Transform slots, string id) => Items(slots).First(i => i.name.StartsWith(id + "&"));
    /// <summary>
    /// Gives "id stack" for each occupied slot in slot order, e.g. "biomass 2,Stone 1", and "" when
    /// every slot is empty.
    /// </summary>
    static string Shown(Transform slots) => string.Join(",", Items(slots).Select(i => i.name.Split('&')[0] + " " + i.GetComponent<InventoryItem>()._itemStack));
    /// <summary>
    /// The drag must succeed; First throws if the target side has no empty slot.
    /// </summary>
    static void Move(GameObject item, Transform to) => Assert.True(Host.DragAndDrop(item, to.Cast<Transform>().First(s => s.childCount == 0).gameObject));
    static void Open(GameObject go) { Assert.True(Host.Click(go)); Host.RunFrame(); Host.RunFrame(); }
    static void Close() { Play.Click("Close"); Host.RunFrame(); }
    static string Note => Play.Find<NotificationController>()._notificationText.text;

    [Fact]
    public void J20_ChestOpensWithItsSavedItemsMovesUpdateBothListsAndItCanBeRenamed()
    {
        GameObject chest = Saved(new[] { ("Chest_build", new Vector3(50, 0, 56), new[] { "biomass", "biomass", "Stone" }) }, "Iron", "Iron")[0];
        SaveObjectHelper saved = chest.GetComponent<SaveObjectHelper>();
        Open(chest);
        // The chest shows 8 slots. Its three saved items form two stacks, and the sell button
        // stays hidden for a plain chest.
        Assert.Equal(8, Cargo.childCount);
        Assert.Equal("biomass 2,Stone 1", Shown(Cargo));
        Assert.False(Play.Find<ItemContainerUI>()._shipShopSellButton.activeSelf);

        // Moving the biomass item moves its whole stack of 2, leaving only Stone saved. Dropping
        // the Iron stack in makes the saved list Iron, Iron, Stone.
        Move(Item(Cargo, "biomass"), PlayerSlots);
        Assert.Equal(2, Play.Count("biomass"));
        Assert.Equal(new[] { "Stone" }, saved._itemContainerItems);
        Move(Item(PlayerSlots, "Iron"), Cargo);
        Assert.Equal(0, Play.Count("Iron"));
        Assert.Equal(new[] { "Iron", "Iron", "Stone" }, saved._itemContainerItems);

        // Typing updates itemContainerUIName at once, and reopening must show both the new cargo
        // and the name.
        Host.Type(Play.Find<ItemContainerUI>()._itemName, "Tools");
        Assert.Equal("Tools", saved.itemContainerUIName);
        Close();
        Open(chest);
        Assert.Equal("Iron 2,Stone 1", Shown(Cargo));
        Assert.Equal("Tools", Play.Find<ItemContainerUI>()._itemName.text);
        Play.NoErrors();
    }

    [Fact]
    public void APouchKeepsItsSavedItemsOverItsPresetAndIsDestroyedOnlyWhenClosedEmpty()
    {
        // The first pouch was saved emptied: it gets no preset again. The second was saved holding stone.
        GameObject[] pouches = Saved(new[] { ("Pouch", new Vector3(56, 0, 50), new string[0]), ("Pouch", new Vector3(53, 0, 50), new[] { "Stone" }),
            ("Chest_build", new Vector3(46, 0, 54), new[] { "Crystal" }) });
        Open(pouches[0]);
        Assert.Equal("", Shown(Cargo));
        Close();
        // The player stands on a new pouch, which gets its preset.
        pouches[0] = Object.Instantiate(Prefabs.Pouch, new Vector3(50, 0, 50), Quaternion.identity, Play.Go("Enviroment").transform);
        Host.RunSeconds(0.1f);
        // Emptying a chest leaves the full pouch the player stands on.
        Open(pouches[2]);
        Move(Item(Cargo, "Crystal"), PlayerSlots);
        Close();
        // The chest, closed empty, and the unopened new pouch must both still exist.
        Assert.True(pouches[0] != null && pouches[2] != null);
        Open(pouches[1]);
        Assert.Equal("Stone 1", Shown(Cargo));
        Close();
        Open(pouches[0]);
        // The new pouch shows its preset, biomass 3 and Iron 1.
        Assert.Equal("biomass 3,Iron 1", Shown(Cargo));
        Move(Item(Cargo, "biomass"), PlayerSlots);
        Close();
        // Closed while it still holds Iron, the pouch remains.
        Assert.True(pouches[0] != null);
        Open(pouches[0]);
        Move(Item(Cargo, "Iron"), PlayerSlots);
        Close();
        // Unity's == reports a destroyed object as null, so this checks the pouch was removed once
        // closed empty.
        Assert.True(pouches[0] == null);
        // Inventory order follows the moves: the crystal first, then the biomass stack, then Iron.
        Assert.Equal(new[] { "Crystal", "biomass", "biomass", "biomass", "Iron" }, Game.current.inventoryItems);
        Play.NoErrors();
    }

    [Fact]
    public void J21_ABuiltShipShopLandsItsShipShowsTheCargoValueAndSellsIt()
    {
        Play.World("Home", "Iron", "Iron", "Iron", "Iron", "Crystal", "Tomato", "Tomato", "Tomato", "Steel");
        int gold = Game.current.playerGold;
        Play.Click("Crafting_Button");
        Host.RunFrame();
        Open(Play.Find<BuildableObjectsConstructor>().container.GetComponentsInChildren<ButtonUI>().First(b => b.buildableObjectName == "ShipShop_build").gameObject);
        Play.Click("LearnOrBuild");
        Host.RunSeconds(0.5f);
        Play.Click("Build");
        Host.RunFrame();
        ShipShopController ship = Play.Find<ShipShopController>();
        ShipShopPlatform platform = Play.Find<ShipShopPlatform>();
        // Building must leave the platform linked to the ship at the ship's position, parented
        // under Enviroment.
        Assert.Same(ship, platform._shipShopController);
        Assert.Equal(ship.transform.position, platform.transform.position);
        Assert.Equal("Enviroment", platform.transform.parent.name);

        Open(ship.gameObject);
        Assert.True(Play.Go("Sell").activeSelf);
        Move(Item(PlayerSlots, "Tomato"), Cargo);
        Move(Item(PlayerSlots, "Steel"), Cargo);
        Assert.Equal("27", Play.Go("GoldGain").GetComponent<Text>().text);    // 3 x 4 + 15
        Move(Item(Cargo, "Steel"), PlayerSlots);
        // Taking Steel back leaves only the three Tomatoes at 4 each.
        Assert.Equal("12", Play.Go("GoldGain").GetComponent<Text>().text);
        Play.Click("Sell");
        Host.RunFrame();
        // Selling pays the shown 12 and empties the ship's saved cargo; only Steel remains in the
        // inventory.
        Assert.Equal(gold + 12, Game.current.playerGold);
        Assert.Empty(ship.GetComponent<SaveObjectHelper>()._itemContainerItems);
        Assert.Equal(new[] { "Steel" }, Game.current.inventoryItems);
        Open(ship.gameObject);
        Assert.Empty(Items(Cargo));
        Close();

        // Removing the platform takes its ship with it.
        Open(platform.gameObject);
        Play.Click("DeleteObject");
        Play.Click("Yes");
        Host.RunFrame();
        // Both objects are checked destroyed through Unity's == null.
        Assert.True(ship == null && platform == null);
        Play.NoErrors();
    }

    static ItemShopController OpenShop(GameObject shop) { Open(shop); return Play.Find<ItemShopController>(); }
    static void Pick(ItemShopController shop, params string[] ids)
    {
        // Each id clicks the first shop button with that purchsableObjectName; one frame runs
        // after all the clicks, not after each.
        foreach (string id in ids) Assert.True(Host.Click(shop.GetComponentsInChildren<ButtonUI>().First(b => b.purchsableObjectName == id).gameObject));
        Host.RunFrame();
    }
    static ButtonUI[] Rows(ItemShopController shop) => shop.itemList.GetComponentsInChildren<ButtonUI>();
    static void Remove(ButtonUI row) { Assert.True(Host.Click(row._sellBtn.gameObject)); Host.RunFrame(); }

    [Fact]
    public void J22_BuyingTakesTheGoldAndFillsACrateThatAppearsAfterSixSecondsWithTheBasket()
    {
        // The crate lands where the player stands.
        GameObject shopGo = Saved(new[] { ("ItemShop_build", new Vector3(50, 0, 48), new string[0]) })[0];
        ItemShopController shop = OpenShop(shopGo);
        // The shop's own children list the goods in this fixed order.
        Assert.Equal("biomass,seed_tomato,Stone,WaterBottle,Tomato,seed_healherb,Iron,Healherb,armor_blue",
            string.Join(",", shop.transform.Cast<Transform>().Select(t => t.GetComponent<ButtonUI>().purchsableObjectName)));
        Pick(shop, "Tomato", "Iron", "Tomato", "biomass", "Tomato");
        // Three Tomato picks share one row, stack 3 for 18, so 6 each. Iron 10 plus biomass 2
        // brings the total to 30. Rows follow the first pick of each id.
        Assert.Equal("Tomato 3 18,Iron 1 10,biomass 1 2", string.Join(",", Rows(shop).Select(r => r._inventoryItemID + " " + r._stack.text + " " + r._gold.text)));
        Assert.Equal("30", shop._itemsCost.text);
        Remove(Rows(shop)[0]);
        // Dropping the Tomato row leaves 10 + 2 = 12.
        Assert.Equal("12", shop._itemsCost.text);

        int gold = Game.current.playerGold;
        Play.Click("Buy");
        Assert.Equal(gold - 12, Game.current.playerGold);
        GameObject crate = shopGo.GetComponent<ShopObject>()._spawnedCrate;
        Assert.Equal(new[] { "Iron", "biomass" }, crate.GetComponent<SaveObjectHelper>()._itemContainerItems);
        Host.RunSeconds(5.9f);
        // At 5.9 seconds the crate is still inactive; by 6.1 it has appeared.
        Assert.False(crate.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(crate.activeSelf);

        // A crate not yet emptied refuses the next purchase; an emptied one is gone and buying works again.
        shop = OpenShop(shopGo);
        Pick(shop, "Stone");
        Play.Click("Buy");
        Assert.Equal(MainMenuTests.En["empty.current.crate"], Note);
        // The refused purchase took no gold.
        Assert.Equal(gold - 12, Game.current.playerGold);
        Close();
        Open(crate);
        foreach (GameObject item in Items(Cargo)) Move(item, PlayerSlots);
        Close();
        // The crate, emptied and closed, is destroyed.
        Assert.True(crate == null);
        Assert.Equal(new[] { "Iron", "biomass" }, Game.current.inventoryItems);
        OpenShop(shopGo);
        Play.Click("Buy");
        // No new pick is made, yet buying costs 4 more (16 - 12): the refused Stone stayed in the
        // basket across Close and reopen.
        Assert.Equal(gold - 16, Game.current.playerGold);
        Play.NoErrors();
    }

    [Fact]
    public void TheItemShopRefusesMoreThan12RowsAndTooLittleGoldWithoutTakingGold()
    {
        GameObject shopGo = Saved(new[] { ("ItemShop_build", new Vector3(50, 0, 48), new string[0]) })[0];
        Game.current.playerGold = 2999;
        ItemShopController shop = OpenShop(shopGo);
        Pick(shop, Enumerable.Repeat("armor_blue", 13).ToArray());    // max stack 1: a row each
        Play.Click("Buy");
        // Thirteen rows are refused, one over the limit of 12.
        Assert.Equal(MainMenuTests.En["no.space.in.inventory"], Note);
        Remove(Rows(shop)[0]);
        Play.Click("Buy");    // 12 rows pass, but they cost 3000
        Assert.Equal(MainMenuTests.En["not.enought.gold"], Note);
        Assert.Equal(2999, Game.current.playerGold);
        // A refused purchase spawns no crate.
        Assert.Null(shopGo.GetComponent<ShopObject>()._spawnedCrate);
        Remove(Rows(shop)[0]);
        Assert.Equal(11 * 50f, shop._listContent.GetComponent<RectTransform>().sizeDelta.y);    // the refused purchases kept the rows' height
        Play.Click("Buy");
        // Eleven rows at 250 each cost 2750, and 2999 - 2750 = 249.
        Assert.Equal(249, Game.current.playerGold);
        Assert.Equal(11, shopGo.GetComponent<ShopObject>()._spawnedCrate.GetComponent<SaveObjectHelper>()._itemContainerItems.Count);
        Play.NoErrors();
    }
}
