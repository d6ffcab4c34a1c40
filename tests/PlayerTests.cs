/*
 * Checks the player's own systems in Home: picking items up, harvesting planters, full
 * inventories, stats with level up, falling food and water, armour resistances over reloads and
 * the death screen. Objects are put into the level's Enviroment with Prefabs.Place and given a
 * frame to start. WalkAndPickUp moves the player onto a pick-up, presses the button and waits for
 * the pick-up to finish. Counts come from Play.Count over the inventory, and every test ends by
 * requiring no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    static GameObject Player => Play.Go("PlayerMax");
    static ItemPickUpUI PickUpUi => Play.Find<ItemPickUpUI>();

    static GameObject Place(GameObject prefab, Vector3 at, string id)
    {
        // The frame lets the new object's start-up run before the test uses it.
        GameObject go = Prefabs.Place(prefab, Play.Go("Enviroment").transform, at, id);
        Host.RunFrame();
        return go;
    }

    // Walks into the pick-up's trigger, then presses the pick-up button.
    static void WalkAndPickUp(GameObject pickup)
    {
        Player.transform.position = pickup.transform.position;
        // 0.1 s lets the trigger select the pick-up, and 1.2 s after the press lets it finish and
        // disappear.
        Host.RunSeconds(0.1f);
        Play.Click("PickUp_Button");
        Host.RunSeconds(1.2f);
    }

    [Fact]
    public void J11_WalkingIntoAPickUpSelectsItAndTheButtonPicksItUp()
    {
        // The level's own pick-ups: Iron and Crystal.
        Play.World("Home", "Iron");
        Transform env = Play.Go("Enviroment").transform;
        GameObject iron = env.Find("Iron").gameObject, crystal = env.Find("Crystal").gameObject;
        Image button = Play.Go("PickUp_Button").GetComponent<Image>();
        // The button image stays hidden until a pick-up is selected; a selected object takes the
        // mat_selected material.
        Assert.False(button.enabled);
        Player.transform.position = iron.transform.position;
        Host.RunFrame();
        Assert.True(button.enabled);
        Assert.Equal("mat_selected", iron.GetComponent<Renderer>().materials[0].name);

        Play.Click("PickUp_Button");
        // The world's Iron plus the one already held makes 2, and each pick-up grants 5 XP.
        Assert.Equal((2, 5), (Play.Count("Iron"), Game.current.character.characterXP));
        Assert.Equal((true, "Iron", "icon_Iron"), (PickUpUi._itemPickUpPanel.activeSelf, PickUpUi._itemName.text, PickUpUi._itemIcon.overrideSprite.name));
        Host.RunSeconds(0.6f);
        // 0.6 s after the press the object is gone and marked harvested, and the button hides; the
        // panel closes within the next 2 s.
        Assert.Equal((false, true, false), (iron.activeSelf, iron.GetComponent<SaveObjectHelper>().wasHarvested, button.enabled));
        Host.RunSeconds(2);
        Assert.False(PickUpUi._itemPickUpPanel.activeSelf);
        WalkAndPickUp(crystal);
        Assert.Equal((1, false, true), (Play.Count("Crystal"), crystal.activeSelf, crystal.GetComponent<SaveObjectHelper>().wasHarvested));
        Play.NoErrors();
    }

    [Fact]
    public void J11_RipePlantsGiveTheirProduceAndFullInventoriesRefuse()
    {
        // A planter whose saved timer ran out ripens the plant it holds; its seed leaves the queue with the harvest.
        Play.World("Home");
        Transform env = Play.Go("Enviroment").transform;
        GameObject bed = Prefabs.Place(Prefabs.Planter, env, new Vector3(60, 0, 45));
        // A timer of -1 is already past its end, so within 0.1 s the plant reaches stage 2, where
        // picking it gives produce.
        bed.GetComponent<SaveObjectHelper>()._plantTimer = -1;
        bed.GetComponent<SaveObjectHelper>()._toProduceItems.Add("seed_tomato");
        GameObject plant = Prefabs.Place(Prefabs.PlantTomato, env, bed.GetComponent<ProducableBuilding>()._plantSpawn.position);
        plant.GetComponent<SaveObjectHelper>()._produceID = "seed_tomato";
        Host.RunSeconds(0.1f);
        Assert.Equal(2, plant.GetComponent<Plant>()._plantStage);
        WalkAndPickUp(plant);
        // A ripe plant gives Tomato rather than Plant_tomato, and its seed leaves the planter's
        // queue.
        Assert.Equal((1, 0), (Play.Count("Tomato"), Play.Count("Plant_tomato")));
        Assert.Equal("Tomato", PickUpUi._itemName.text);
        Assert.False(plant.activeSelf);
        Assert.Empty(bed.GetComponent<SaveObjectHelper>()._toProduceItems);

        // 20 full stacks of Iron: more Iron or a new item is refused; 399 Iron leaves room.
        Play.World("Home", Enumerable.Repeat("Iron", 400).ToArray());
        NotificationController note = Play.Find<NotificationController>();
        GameObject iron = Place(Prefabs.Iron, new Vector3(55, 0, 55), "iron_1"), stone = Place(Prefabs.Stone, new Vector3(45, 0, 45), "stone_1");
        foreach (GameObject refused in new[] { iron, stone })
        {
            // Three seconds are run before each try; each refused pick-up stays in the world and
            // shows the inventory full notification.
            Host.RunSeconds(3);
            WalkAndPickUp(refused);
            Assert.True(refused.activeSelf && note._notificationPanel.activeSelf);
            Assert.Equal(MainMenuTests.En["inventory.full.label"], note._notificationText.text);
        }
        Assert.Equal((0, 400), (Play.Count("Stone"), Play.Count("Iron")));
        // Removing one Iron frees one place, so the same Iron pick-up now succeeds and the count
        // reaches 400 again.
        Game.current.inventoryItems.RemoveAt(0);    // as a save with 399
        WalkAndPickUp(iron);
        Assert.Equal(400, Play.Count("Iron"));
        Play.NoErrors();
    }

    [Fact]
    public void J14_StatsShowLevelUpAndFoodAndWaterFallEvery30Seconds()
    {
        Play.World("Home", "Iron");
        Character c = Game.current.character;
        PlayerStats stats = Play.Find<PlayerStats>();
        (c.characterXP, c.characterFood, c.characterWater) = (195, 27, 50);
        Host.RunFrame();
        // With 195 XP at level 1, the bar's maximum is 200, the name is shown upper-case and food
        // is shown as a percentage.
        Assert.Equal(("MAX", "100", "195", "1", "27 %"), (stats._charName.text, stats._charHP.text, stats._charXP.text, stats._charLevel.text, stats._foodPercent.text));
        Assert.Equal((100f, 195f, 200f), (stats._hpSlider.value, stats._xpSlider.value, stats._xpSlider.maxValue));

        // The pick-up's 5 XP reach level 1 x 200: level 2, XP from 0 towards 400.
        GameObject iron = Prefabs.Place(Prefabs.Iron, Play.Go("Enviroment").transform, new Vector3(55, 0, 55), "iron_1");
        Host.RunFrame();
        WalkAndPickUp(iron);
        // 195 + 5 = 200 meets the level 1 maximum, so the level becomes 2, XP resets to 0 and the
        // new maximum is 2 x 200 = 400.
        Assert.Equal((2, 0, 400f), (c.characterLevel, c.characterXP, stats._xpSlider.maxValue));
        Assert.Equal(MainMenuTests.En["you.leveled.up"], Play.Find<NotificationController>()._notificationText.text);
        Assert.True(stats._levelUpEffect.activeSelf);
        // The level-up effect must be gone 10 s later.
        Host.RunSeconds(10);
        Assert.False(stats._levelUpEffect.activeSelf);

        // Food and water fall by one every 30 s of game time (started at load); 25 or less is red.
        Host.RunSeconds(60 - Time.time + 0.1f);
        Assert.Equal((25, 48), (c.characterFood, c.characterWater));
        Assert.Equal(("25 %", Color.red, Color.white), (stats._foodPercent.text, stats._foodPercent.color, stats._waterPercent.color));
        Play.NoErrors();
    }

    [Fact]
    public void J14_TheWornArmoursResistancesStayTheSameOverReloads()
    {
        Play.World("Home");
        Host.LoadScene("Home");
        Host.LoadScene("Home");
        Host.RunFrame();
        Character c = Game.current.character;
        // Each resistance must still be 5 after two reloads, both on the character and in the
        // stats text.
        Assert.Equal((5, 5, 5, "5"), (c._fireResistance, c._coldResistance, c._poisionResistance, Play.Find<PlayerStats>()._fireResistance.text));
        Play.NoErrors();
    }

    [Fact]
    public void J14_DeathScreenAtZeroHpFoodOrWaterAndReload()
    {
        foreach (string stat in new[] { "food", "water", "hp" })
        {
            Play.World("Home");
            Character c = Game.current.character;
            if (stat == "food") c.characterFood = 1;
            if (stat == "water") c.characterWater = 1;
            if (stat == "hp") Player.GetComponent<PlayerControllerManager>().takeDamage(-100);
            // HP is taken down at once, so its death screen is already up at 29 s. Food or water
            // at 1 only reaches 0 at the 30 s tick, which falls between 29 s and 30.1 s.
            Host.RunSeconds(29);
            Assert.Equal(stat == "hp", Play.Find<PlayerStats>()._deathScreen.activeSelf);
            Host.RunSeconds(1.1f);
            Assert.True(Play.Find<PlayerStats>()._deathScreen.activeSelf, stat);
        }
        GameObject before = Player;
        // Reload must replace the player with a new object and stay in Home.
        Play.Click("Reload");
        Host.RunFrame();
        Assert.NotSame(before, Player);
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Play.NoErrors();
    }
}
