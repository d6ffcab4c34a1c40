/*
 * Tests the player's inventory screen: how the item list given to Play.World is packed into stacks
 * over the 20-slot grid, and what selecting, using, splitting, stacking, deleting and dragging do
 * to the slots, the character's stats and the list. Each test opens the screen with Open; Slot and
 * ItemIn walk the grid by child index, and Stacks reads the stack sizes of Play.InventoryItems.
 * Play.Count gives how many of a name the player holds, showing whether an action changed what he
 * owns or only where it sits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests
{
    static string[] Many(string item, int n) => Enumerable.Repeat(item, n).ToArray();
    static PlayerInventory Inv => Play.Find<PlayerInventory>();
    static Transform Slot(int i) => Inv._slotsGO.transform.GetChild(i);
    /// <summary>
    /// An empty slot has no child, so GetChild(0) throws there; callers only read slots they know
    /// hold an item.
    /// </summary>
    static GameObject ItemIn(int slot) => Slot(slot).GetChild(0).gameObject;
    static int[] Stacks() => Play.InventoryItems().Select(i => i.GetComponent<InventoryItem>()._itemStack).ToArray();

    static void Open(string[] items)
    {
        Play.World("Home", items);
        Play.Click("Inventory_Button");
        Host.RunFrame();
    }

    [Fact]
    public void J8_OpeningTheInventoryPacksTheListIntoFullStacks()
    {
        // 12 bottles (max 10) take two slots, 20 Iron (max 20) exactly one, an unknown name none.
        Open(Many("WaterBottle", 12).Concat(Many("Iron", 20)).Append("nothing").ToArray());
        Assert.Equal(20, Inv._slotsGO.transform.childCount);
        // Bottles stack to 10 and Iron to 20: 12 bottles fill 10 + 2, the 20 Iron one slot, and
        // "nothing" none.
        Assert.Equal(new[] { 10, 2, 20 }, Stacks());
        Assert.Equal(3, PlayerInventory._slotsTaken);

        Assert.True(Host.Click(ItemIn(0)));
        Play.Click("Split");
        // Split halves the selected 10: 5 stay in slot 0 and 5 go to the first free slot, slot 3,
        // listed last.
        Assert.Equal(new[] { 5, 2, 20, 5 }, Stacks());
        Play.Click("Stack");
        // Stack merges them back into 10 and clears slot 0's selection colour.
        Assert.Equal(new[] { 10, 2, 20 }, Stacks());
        Assert.Equal(Color.white, Slot(0).GetComponent<Image>().color);
        Play.NoErrors();
    }

    [Fact]
    public void J9_ClickedItemsAreUsedSplitShownAndDeleted()
    {
        // The two tomatoes share slot 0, the bottle and the herb take slots 1 and 2, and the five
        // Iron slot 3.
        Open(new[] { "Tomato", "Tomato", "WaterBottle", "Healherb", "Iron", "Iron", "Iron", "Iron", "Iron" });
        Game game = Game.current;
        (game.character.characterFood, game.character.characterWater, game.character.characterHP) = (97, 50, 50);

        // Selecting colours the slot, offers "Use" for food, water and herbs only; a new click moves it.
        Assert.True(Host.Click(ItemIn(3)));
        // Iron, selected first, offers no Use button.
        Assert.False(Inv._useItemButton.activeSelf);
        Assert.True(Host.Click(ItemIn(0)));
        Assert.Equal(Color.white, Slot(3).GetComponent<Image>().color);
        Assert.NotEqual(Color.white, Slot(0).GetComponent<Image>().color);
        Play.Click("Use");
        // 97 plus a tomato caps food at 100; one tomato is left.
        Assert.Equal((100, 1), (game.character.characterFood, Play.Count("Tomato")));    // capped at 100, one taken
        Assert.Equal(1, ItemIn(0).GetComponent<InventoryItem>()._itemStack);
        Play.Click("Use");                                                                 // full: nothing taken
        Assert.Equal(1, Play.Count("Tomato"));
        Host.Click(ItemIn(1)); Play.Click("Use");
        Host.Click(ItemIn(2)); Play.Click("Use");
        Host.RunFrame();
        // After both are used, water reads 55 and HP 60, and both slots and list entries are gone.
        Assert.Equal((55, 60), (game.character.characterWater, game.character.characterHP));
        Assert.Equal(0, Slot(1).childCount + Slot(2).childCount + Play.Count("WaterBottle") + Play.Count("Healherb"));

        Host.Click(ItemIn(3));
        Play.Click("Info");
        InventoryInfoWindow info = Play.Find<InventoryInfoWindow>();
        Assert.Equal(("Iron", "Iron ore.", "icon_Iron"), (info._itemName.text, info._itemDescription.text, info._itemIcon.overrideSprite.name));
        Assert.True(Host.Click(info.transform.Find("Close").gameObject));
        // Close hides the info window; the object stays.
        Assert.False(info.gameObject.activeSelf);

        // 5 split into 2 new and 3 left; deleting the 3 takes three from the list.
        Play.Click("Split");
        // Tomato 1, the 2 split off into the first free slot, slot 1, and the 3 Iron still
        // selected in slot 3.
        Assert.Equal(new[] { 1, 2, 3 }, Stacks());
        Play.Click("Delete");
        Host.RunFrame();
        Assert.Equal(2, Play.Count("Iron"));
        // A moved item is still the player's: deleting it empties the list.
        Assert.True(Host.DragAndDrop(ItemIn(1), Slot(9).gameObject));
        Host.Click(ItemIn(9));
        Play.Click("Delete");
        Host.RunFrame();
        Assert.Equal(0, Play.Count("Iron"));
        Play.NoErrors();
    }

    [Fact]
    public void J10_DraggingMovesMergesAndEquipsArmour()
    {
        Open(Many("WaterBottle", 12).Concat(new[] { "Iron", "armor_blue" }).ToArray());
        // Slot 0 holds 10 bottles and slot 1 the other 2; Iron is in slot 2 and the blue armour in
        // slot 3.
        GameObject two = ItemIn(1), ten = ItemIn(0);
        Assert.True(Host.DragAndDrop(two, Slot(5).gameObject));
        Assert.Equal(Slot(5), two.transform.parent);
        Assert.True(Host.DragAndDrop(ten, Slot(5).gameObject));    // tops up to 10, the 2 left go back
        // The sizes swap: the target now holds 10, and the dragged item keeps 2, back in slot 0.
        Assert.Equal((10, 2), (two.GetComponent<InventoryItem>()._itemStack, ten.GetComponent<InventoryItem>()._itemStack));
        Assert.Equal(Slot(0), ten.transform.parent);
        Host.DragAndDrop(ItemIn(2), Slot(5).gameObject);           // Iron onto bottles: stays
        Assert.Equal("Iron", ItemIn(2).GetComponent<InventoryItem>()._inventoryItemID);
        Host.RunFrame();
        // Moving and merging leave the list as it was: 12 bottles, 1 Iron.
        Assert.Equal((12, 1), (Play.Count("WaterBottle"), Play.Count("Iron")));

        // The saved red armour comes out of "armo_slot" and the blue goes in.
        PlayerStats stats = Play.Find<PlayerStats>();
        Character c = Game.current.character;
        // Taking the armour out leaves armor_naked with fire resistance 0 and puts armor_red back
        // into the list.
        Assert.True(Host.DragAndDrop(stats._armorSlot.transform.GetChild(0).gameObject, Slot(8).gameObject));
        Assert.Equal(("armor_naked", 0, 1), (c.armourName, c._fireResistance, Play.Count("armor_red")));
        Assert.Equal("armor_naked", stats.charArmor.GetComponent<Renderer>().sharedMaterial.name);
        Assert.True(Host.DragAndDrop(ItemIn(3), stats._armorSlot));
        // The blue armour gives fire resistance 10 and shows cold resistance 20, leaves the list
        // and is written to the save.
        Assert.Equal(("armor_blue", 10, 0, "20"), (c.armourName, c._fireResistance, Play.Count("armor_blue"), stats._coldResistance.text));
        Assert.Equal("armor_blue", stats.charArmor.GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal("armor_blue", MainMenuTests.Saved().character.armourName);
        Play.NoErrors();
    }

    [Fact]
    public void J10_TypedSlotsTakeOnlyTheirItemAndSeedSlotsOneSeed()
    {
        // Slots of the game's slot prefab in the player's grid, typed as a designer would type them.
        Open(new[] { "seed_tomato", "seed_tomato", "seed_tomato", "Iron", "Tomato" });
        GameObject Typed(string type)
        {
            // The new slots become children 20 and 21 of the grid, after its 20 slots, so Slot(0)
            // to Slot(19) still address the originals.
            GameObject s = Object.Instantiate(Inv._slotUIObject, Inv._slotsGO.transform);
            s.GetComponent<SlotHandler>()._slotType = type;
            return s;
        }
        GameObject seedSlot = Typed("SEED"), ironSlot = Typed("Iron");
        Host.RunFrame();

        GameObject seeds = ItemIn(0);
        // Of three seeds dropped on the SEED slot, one moves as a new item and two stay in slot 0.
        Assert.True(Host.DragAndDrop(seeds, seedSlot));
        Assert.Equal(Slot(0), seeds.transform.parent);
        Assert.Equal(2, seeds.GetComponent<InventoryItem>()._itemStack);
        GameObject one = seedSlot.transform.GetChild(0).gameObject;
        Assert.Equal(1, one.GetComponent<InventoryItem>()._itemStack);
        Host.DragAndDrop(one, Slot(10).gameObject);                // the split-off seed can't be dragged
        Assert.Equal(seedSlot.transform, one.transform.parent);
        Host.DragAndDrop(seeds, seedSlot);                          // taken: no second seed
        Assert.Equal((2, 1), (seeds.GetComponent<InventoryItem>()._itemStack, seedSlot.transform.childCount));
        // These moves only change where seeds sit: all three are still in the list.
        Assert.Equal(3, Play.Count("seed_tomato"));

        Host.DragAndDrop(ItemIn(2), ironSlot);                      // the Tomato is refused and goes back
        Assert.Equal((0, "Tomato"), (ironSlot.transform.childCount, ItemIn(2).GetComponent<InventoryItem>()._inventoryItemID));
        // Iron is accepted by the slot typed "Iron", and the count stays 1.
        Assert.True(Host.DragAndDrop(ItemIn(1), ironSlot));
        Assert.Equal("Iron", ironSlot.transform.GetChild(0).GetComponent<InventoryItem>()._inventoryItemID);
        Assert.Equal(1, Play.Count("Iron"));
        Play.NoErrors();
    }
}
