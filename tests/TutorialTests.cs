/*
 * Checks the tutorial scene reached from the main menu, and the translated names in the crafting
 * list and inventory, comparing UI text with English strings from MainMenuTests.En.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TutorialHidesMenuButtonsGrantsResourcesAndHidesItsScreenWhenTheInventoryOpens()
    {
        // In from the main menu's world map.
        Play.World("MainMenu");
        Play.Click("Tutorial");
        // The scene switch is waited for with a limit of 5, and one more frame runs before the
        // controller is looked up.
        Assert.True(Host.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Tutorial", 5));
        Host.RunFrame();
        TutorialController tutorial = Play.Find<TutorialController>();
        // All five menu buttons must be inactive, listed by name in this order.
        Assert.Equal(new[] { "Save", "DeleteSaves", "Players", "IAP_Button", "WorldMap" },
            new[] { tutorial._save1, tutorial._save2, tutorial._online, tutorial._currencie, tutorial._toWorldMap }.Where(b => !b.activeSelf).Select(b => b.name));
        // The tutorial grants 45 biomass and 4 Iron, and its first info screen shows until the
        // inventory opens.
        Assert.Equal(45, Play.Count("biomass"));
        Assert.Equal(4, Play.Count("Iron"));
        Assert.True(tutorial._firstScreenInfo.activeSelf);

        Play.Click("Inventory_Button");
        Host.RunFrame();
        Assert.False(tutorial._firstScreenInfo.activeSelf);
        Assert.Equal(new[] { "biomass", "Iron" }, Play.InventoryItems().Select(i => i.GetComponent<InventoryItem>()._inventoryItemID));
        // Each grant shows as a single stack in its own slot.
        Assert.Equal(new[] { 45, 4 }, Play.InventoryItems().Select(i => i.GetComponent<InventoryItem>()._itemStack));
        Play.NoErrors();
    }

    [Fact]
    public void InventoryItemsAndBuildingsShowTranslatedNames()
    {
        Play.World("Home", "biomass");
        Play.Click("Crafting_Button");
        Host.RunFrame();
        ButtonUI chest = Play.Find<BuildableObjectsConstructor>().container.GetComponentsInChildren<ButtonUI>()
            .Single(b => b.buildableObjectName == "Chest_build");
        Assert.Equal(MainMenuTests.En["building.chest.name"], chest._itemName.text);

        Play.Click("Inventory_Button");
        Host.RunFrame();
        // The only inventory item's first Text child must show the translated biomass name.
        Assert.Equal(MainMenuTests.En["item.biomass.name"], Play.InventoryItems().Single().GetComponentInChildren<Text>().text);
        Play.NoErrors();
    }
}
