/*
 * Drives the production buildings, planters and the quest board through clicks and simulated time,
 * then checks inventory counts, queue contents, tank level and timers. Open places a building
 * under "Enviroment" and clicks it so its info screen exists, and Row and Produce then act on that
 * screen. Every step after Open relies on the screen and building it returned, so tests call it
 * first. The quest tests share Complete, which snapshots every quest item count before paying out
 * and then checks the exact change. Each test ends with Play.NoErrors so any logged error fails
 * it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J23 production buildings, J24 plants, J25 quests.</summary>
public class ProductionTests
{
    static Transform Env => GameObject.Find("Enviroment").transform;
    /// <summary>
    /// Text of the last notice shown, read straight from the notification label so a test can check
    /// which refusal message appeared.
    /// </summary>
    static string Notice => NotificationController.Instance._notificationText.text;
    /// <summary>
    /// A slot holds its item as its first child, so an empty slot gives null and callers can assert
    /// that the queue has drained.
    /// </summary>
    static GameObject Item(GameObject slot) => slot.transform.childCount > 0 ? slot.transform.GetChild(0).gameObject : null;
    /// <summary>
    /// The item's button turns interactable only when its production has finished, so this is the
    /// "done" check used by the tests.
    /// </summary>
    static bool Ready(GameObject slot) => Item(slot).GetComponent<Button>().interactable;

    /// <summary>Places the building under "Enviroment" and opens its screen with a click.</summary>
    static ProducableBuildingInfoUI Open(GameObject prefab, out ProducableBuilding building, Vector3? at = null)
    {
        // Puts the building at (55, 0, 50) unless a position is given; the planter test passes its
        // own position so the plant ends up under the player.
        building = Prefabs.Place(prefab, Env, at ?? new Vector3(55, 0, 50)).GetComponent<ProducableBuilding>();
        // One frame lets the placed building initialise before it is clicked.
        Host.RunFrame();
        Assert.True(Host.Click(building.gameObject));
        // The screen is looked up after a further frame, because the click only has its effect
        // once a frame has run.
        Host.RunFrame();
        return Play.Find<ProducableBuildingInfoUI>();
    }

    /// <summary>
    /// Picks the recipe row by its inventory name; First throws if the building has no such recipe.
    /// </summary>
    static ProdItemUI Row(ProducableBuildingInfoUI ui, string item) =>
        ui._toProduceGoUIContainer.GetComponentsInChildren<ProdItemUI>().First(r => r._invName == item);

    static void Produce(ProducableBuildingInfoUI ui, string item)
    {
        // Clicking a row queues the item when the ingredients are there and the queue has room;
        // the frame lets the UI refresh.
        Assert.True(Host.Click(Row(ui, item).gameObject));
        Host.RunFrame();
    }

    [Fact]
    public void WorkshopMakesSteelFromItsIngredientsWithEnergyFedIn()
    {
        // Starting stock: 6 Iron, 3 Stone and 14 biomass, which is enough for one Steel plus later
        // ones, and for a WaterBottle plus the feeding below.
        Play.World("Home", Enumerable.Repeat("Iron", 6).Concat(Enumerable.Repeat("Stone", 3)).Concat(Enumerable.Repeat("biomass", 14)).ToArray());
        var ui = Open(Prefabs.Workshop, out var workshop);
        Assert.Equal(("Workshop", "50 %"), (ui._plantname.text, ui._producableEnergyPercent.text));
        // Each row shows held / needed, so one Steel costs 2 Iron and 1 Stone.
        Assert.Equal((" <color=#00b200>6 </color>/ 2", " <color=#00b200>3 </color>/ 1"), (Row(ui, "Steel")._resItem1Text.text, Row(ui, "Steel")._resItem2Text.text));

        Produce(ui, "Steel");
        Produce(ui, "WaterBottle");
        // Only the Steel's 2 Iron and 1 Stone were taken: 6 − 2 = 4 and 3 − 1 = 2.
        Assert.Equal((4, 2), (Play.Count("Iron"), Play.Count("Stone")));
        Assert.Equal("Steel&Outtake", Item(ui._produceSlot).name);
        // Each biomass fed adds 5 % up to full; then the tank refuses.
        for (int i = 0; i < 11; i++) Play.Click("AddEnergy");
        // The bottle used 3 biomass, leaving 11; ten feeds take the tank from 50 % to 100 % and
        // the eleventh is refused, so 1 biomass is left.
        Assert.Equal(("100 %", 1, "Container full"), (ui._producableEnergyPercent.text, Play.Count("biomass"), Notice));

        // Steel takes 30 s, so after 29 s it is still running and the click below does not collect
        // it.
        Host.RunSeconds(29);
        Host.Click(Item(ui._produceSlot));    // not done yet
        Assert.Equal(0, Play.Count("Steel"));
        Assert.False(workshop._produceFloatingIcon.gameObject.activeSelf);
        Host.RunSeconds(1.5f);
        Assert.True(Ready(ui._produceSlot));
        Assert.True(workshop._produceFloatingIcon.gameObject.activeSelf);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunFrame();
        Assert.Equal(1, Play.Count("Steel"));

        // The bottle queued behind moves up and runs its own 20 s; a click takes it like the steel.
        Assert.Equal("WaterBottle&Outtake", Item(ui._produceSlot).name);
        // The range allows for the frame that has already passed since the bottle moved to the
        // front.
        Assert.InRange(workshop._timeToFinishProduce, 19.9f, 20f);
        Host.RunSeconds(20.1f);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunFrame();
        Assert.Equal(1, Play.Count("WaterBottle"));
        Assert.Null(Item(ui._produceSlot));
        Assert.Empty(workshop._saveObjHelper._toProduceItems);

        // One drain at a time: the bottle started none beside the steel's, so 300 s after the bottle began the full tank lost 1 % once.
        Time.timeScale = 20;
        // At time scale 20, 290/20 real seconds is 290 game seconds, so the clock passes the 300 s
        // mark of the Steel's drain but not a second one.
        Host.RunSeconds(290 / 20f);
        Assert.Equal(0.99f, workshop._liquidContainer.transform.localScale.y, 3);

        // A 1 % tank, a steel collected and begun again within 300 s: the first steel's drain runs on and empties the tank at 300 s, which stops the second.
        workshop._liquidContainer.transform.localScale = new Vector3(1, 0.01f, 1);
        // Starts the first Steel with the tank at 1 %, which is one drain from empty.
        Produce(ui, "Steel");
        Host.RunSeconds(290 / 20f);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunFrame();
        Produce(ui, "Steel");
        // 11 more game seconds reach 301 s after the first Steel began, so its drain fires while
        // the second Steel is running.
        Host.RunSeconds(11 / 20f);
        Assert.Equal(0f, workshop._liquidContainer.transform.localScale.y, 3);
        Host.RunSeconds(30 / 20f);
        // One Steel from earlier and one collected before the tank emptied; the one started
        // afterwards stays unfinished.
        Assert.Equal(2, Play.Count("Steel"));
        Assert.False(Ready(ui._produceSlot));
        Play.NoErrors();
    }

    [Fact]
    public void AFinishedItemIsRefusedWithoutRoomInTheInventory()
    {
        // 19 full stacks of crystal: the steel takes the 20th slot, the bottle then finds no room.
        Play.World("Home", Enumerable.Repeat("Crystal", 190).Concat(new[] { "Iron", "Iron", "Stone", "biomass", "biomass", "biomass" }).ToArray());
        var ui = Open(Prefabs.Workshop, out _);
        Produce(ui, "Steel");
        Produce(ui, "WaterBottle");
        // 30.5 s completes the Steel, and the click moves it into the last free slot.
        Host.RunSeconds(30.5f);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunSeconds(20.5f);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunFrame();
        // The refusal shows the localized "inventory full" text, and the bottle stays unclaimed.
        Assert.Equal((1, 0, MainMenuTests.En["inventory.full.label"]), (Play.Count("Steel"), Play.Count("WaterBottle"), Notice));
        Play.NoErrors();
    }

    [Fact]
    public void QueueHoldsThreeAndTakesNothingItCannotMake()
    {
        // 2 biomass is one short of a WaterBottle, and 8 Iron / 4 Stone would cover four Steel if
        // the queue allowed it.
        Play.World("Home", new[] { "biomass", "biomass" }.Concat(Enumerable.Repeat("Iron", 8)).Concat(Enumerable.Repeat("Stone", 4)).ToArray());
        var ui = Open(Prefabs.Workshop, out var workshop);
        Assert.Equal(" <color=#ff0000>2 </color>/ 3", Row(ui, "WaterBottle")._resItem1Text.text);
        Produce(ui, "WaterBottle");
        // A refused item takes nothing, so the biomass count is unchanged and no slot is filled.
        Assert.Equal(2, Play.Count("biomass"));
        Assert.Null(Item(ui._produceSlot));

        for (int i = 0; i < 4; i++) Produce(ui, "Steel");
        // Only three Steel were queued: 8 − 3×2 = 2 Iron and 4 − 3 = 1 Stone, so the fourth click
        // cost nothing.
        Assert.Equal((2, 1), (Play.Count("Iron"), Play.Count("Stone")));
        Assert.Equal(new[] { "Steel", "Steel", "Steel" }, workshop._saveObjHelper._toProduceItems);
        Assert.All(new[] { ui._produceSlot2, ui._produceSlot3 }, s => Assert.False(Ready(s)));
        // The row still reports enough for another Steel; the refusal comes from the full queue,
        // not from missing ingredients.
        Assert.Equal(" <color=#00b200>2 </color>/ 2", Row(ui, "Steel")._resItem1Text.text);
        Play.NoErrors();
    }

    [Fact]
    public void LoweringTheTimeCostsSpaceMoneyOrAVideoAd()
    {
        Play.World("Home", "Iron", "Iron", "Stone");
        var ui = Open(Prefabs.Workshop, out var workshop);
        Produce(ui, "Steel");
        // 9 space money covers one time cut at 5 but not two.
        Game.current.spaceMoney = 9;
        Play.Click("LowerTime");
        Assert.Equal(4, Game.current.spaceMoney);
        // One paid cut takes 10 s off the 30 s Steel.
        Assert.InRange(workshop._timeToFinishProduce, 19.9f, 20f);
        Play.Click("LowerTime");    // 5 more are not there
        Assert.Equal(4, Game.current.spaceMoney);
        Assert.InRange(workshop._timeToFinishProduce, 19.9f, 20f);
        // With too little money left, the paid button is hidden.
        Assert.False(ui._lowerTimeButton.activeSelf);

        Play.Click("LowerTimeVideo");
        Host.RunFrame();
        // Each video cuts another 10 s: 20 becomes 10.
        Assert.InRange(workshop._timeToFinishProduce, 9.8f, 10f);
        Play.Click("LowerTimeVideo");
        Host.RunFrame();
        Assert.Equal(2, Host.Logs.Count(l => l == "ad shown: rewardedVideo"));
        // A second video brings the time to zero, the item becomes ready and the video button is
        // hidden.
        Assert.True(Ready(ui._produceSlot));
        Assert.False(ui._lowerTimeButtonAdd.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TimeAwayCountsOnLoadAndTheTankDrainsEvery300Seconds()
    {
        Play.World("Home", Enumerable.Repeat("Iron", 6).Concat(Enumerable.Repeat("Stone", 3)).ToArray());
        var ui = Open(Prefabs.Workshop, out _);
        Produce(ui, "Steel");
        // Waits for the autosave log (it first fires about 10 s in) so that the queued Steel is in
        // the save.
        Assert.True(Host.RunUntil(() => Host.Logs.Contains("Saving"), 11));
        // The player left an hour ago: 3600 s of work, 12 % of the tank.
        var workshop = AwayAndBack(TimeSpan.FromHours(1), out ui);
        // No biomass was fed, so the tank started at 50 %; 3600 s / 300 s = 12 drains of 1 % each,
        // leaving 0.38.
        Assert.Equal(0.38f, workshop._liquidContainer.transform.localScale.y, 3);
        Assert.True(workshop._produceFloatingIcon.gameObject.activeSelf);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Host.RunFrame();
        Assert.Equal(1, Play.Count("Steel"));

        Produce(ui, "Steel");
        Time.timeScale = 20;    // 0.4 s a frame
        // 299 game seconds is just short of one drain, so the level holds at 0.38.
        Host.RunSeconds(299 / 20f);
        Assert.Equal(0.38f, workshop._liquidContainer.transform.localScale.y, 3);
        Host.RunSeconds(2 / 20f);
        // 2 more seconds cross 300 s, so exactly one 1 % drain happens.
        Assert.Equal(0.37f, workshop._liquidContainer.transform.localScale.y, 3);

        // Ten days away empty the tank: it shows empty and the next item waits for energy.
        Time.timeScale = 1;
        // Saves at normal time scale first, so the reload starts from the current tank level and
        // queue.
        Play.Find<AutoSave>().saveGame();
        workshop = AwayAndBack(TimeSpan.FromDays(10), out ui);
        // 864000 s is far more than the 37 drains left, and the level stops at exactly zero.
        Assert.Equal(0f, workshop._liquidContainer.transform.localScale.y);
        Assert.True(Host.Click(Item(ui._produceSlot)));
        Produce(ui, "Steel");
        Host.RunSeconds(31);
        // The count of 2 is the Steel from before the hour away plus the one just collected; the
        // new Steel never started, so its timer stays at the full 30 s.
        Assert.Equal((2, 30f), (Play.Count("Steel"), workshop._timeToFinishProduce));
        Play.NoErrors();
    }

    /// <summary>Saves the player as logged off that long ago, reloads Home and opens the workshop.</summary>
    static ProducableBuilding AwayAndBack(TimeSpan time, out ProducableBuildingInfoUI ui)
    {
        // Uses local time because the save keeps the log-off moment split into year, month, day,
        // hour, minute and second.
        DateTime away = DateTime.Now - time;
        // The entry for "Home" is replaced, so the reload measures the time away from this moment
        // only.
        Game.current.systemDateTimeScene["Home"] = new SystemDateTimeScene { logOffSystemTimeYear = away.Year, logOffSystemTimeMonth = away.Month,
            logOffSystemTimeDay = away.Day, logOffSystemTimeHour = away.Hour, logOffSystemTimeMinute = away.Minute, logOffSystemTimeSecond = away.Second };
        // Writes to disk before the reload; the scene load reads the save, not the live Game.
        SaveLoad.Save();
        Host.LoadScene("Home");
        Host.RunFrame();
        // A fresh lookup, because the reload replaced every object in the scene.
        var workshop = Play.Find<ProducableBuilding>();
        Assert.True(Host.Click(workshop.gameObject));
        Host.RunFrame();
        ui = Play.Find<ProducableBuildingInfoUI>();
        return workshop;
    }

    [Fact]
    public void SeedInAPlanterGrowsInStagesAndIsPickedAsItsProduce()
    {
        Play.World("Home", "seed_tomato", "seed_tomato");
        // The plant comes up right where the player stands.
        var ui = Open(Prefabs.Planter, out var planter, new Vector3(50, 0, 49.4f));
        Produce(ui, "seed_tomato");
        Assert.Equal(1, Play.Count("seed_tomato"));
        Plant plant = planter._currentPlant.GetComponent<Plant>();
        // A new plant starts at stage 0 at height 0.1 and keeps a link back to the planter that
        // grew it.
        Assert.Equal((0, 0.1f, planter), (plant._plantStage, plant.transform.position.y, plant._producableBuilding));
        // Checks that setting the link did not write into the shared prefab.
        Assert.Null(Prefabs.PlantTomato.GetComponent<Plant>()._producableBuilding);    // linked to the plant, not its prefab
        Play.Click("Close");

        // Growth is 30 s a stage, so at 29 s the pickup does nothing.
        Host.RunSeconds(29);
        Play.Click("PickUp_Button");    // not ripe yet
        Assert.Equal(0, plant._plantStage);
        Host.RunSeconds(1.5f);
        // Each stage raises the plant: stage 1 sits at height 0.4.
        Assert.Equal((1, 0.4f), (plant._plantStage, plant.transform.position.y));
        Host.RunSeconds(30);
        // At 60 s the plant is at its last stage and shows the produce sprite.
        Assert.Equal((2, "produce_Tomato"), (plant._plantStage, plant._uiProduceGO[0].sprite.name));

        Play.Click("PickUp_Button");
        Host.RunSeconds(1);
        Assert.Equal(1, Play.Count("Tomato"));
        // Picking up hides the plant and clears the planter's slot, so a new seed can be planted.
        Assert.False(plant.gameObject.activeSelf);
        Assert.Null(planter._currentPlant);

        // The next seed grows through the middle stage too.
        Assert.True(Host.Click(planter.gameObject));
        Host.RunFrame();
        Produce(ui, "seed_tomato");
        Play.Click("Close");
        Host.RunSeconds(30.5f);
        // 30.5 s puts the second plant at stage 1.
        Assert.Equal(1, planter._currentPlant.GetComponent<Plant>()._plantStage);

        // Nothing in the game opens the plants panel; shown beside the inventory, it lists the plantables.
        Play.Click("Inventory_Button");
        GameObject plants = Play.Find<InteractMenuController>().plantsInventoryUI;
        plants.SetActive(true);
        // A short run lets the panel fill its buttons before they are read.
        Host.RunSeconds(0.04f);
        // Sorted by name, so the check does not depend on the order the buttons are created in.
        Assert.Equal(new[] { "Plant_healherb", "Plant_tomato" }, plants.GetComponentsInChildren<ButtonUI>().Select(b => b._itemName.text).OrderBy(n => n));
        Play.NoErrors();
    }

    /// <summary>
    /// The board's rows, read afresh each time because rows are rebuilt when the board opens.
    /// </summary>
    static QuestUIListItem[] Quests() => Play.Find<QuestController>()._questList.GetComponentsInChildren<QuestUIListItem>();

    /// <summary>Completes a quest row and checks it paid its own gold and took its own items.</summary>
    static void Complete(QuestUIListItem row)
    {
        // Matches the row to its data by quest index rather than by position, since the two lists
        // need not line up.
        QuestItemData q = Game.current.questItems.Single(d => d._questIndex == row._questIndex);
        Assert.Equal("" + q._gold, row._goldText.text);
        // Count of each quest item before the click, so each can be checked against what this
        // quest should take.
        var before = Prefabs.QuestItems.ToDictionary(p => p.name, p => Play.Count(p.name));
        int gold = Game.current.playerGold;
        Assert.True(Host.Click(row._completeQuest.gameObject));
        Host.RunFrame();
        Assert.Equal(gold + q._gold, Game.current.playerGold);
        // Each item must drop by the sum of every requirement naming it; an item that appears in
        // two slots of one quest is taken twice, and items the quest does not name stay the same.
        foreach (var p in before)
            Assert.Equal(p.Value - new[] { (q._questItem1, q._questItem1Req), (q._questItem2, q._questItem2Req), (q._questItem3, q._questItem3Req) }
                .Where(r => r.Item1 == p.Key).Sum(r => r.Item2), Play.Count(p.Key));
    }

    static void OpenBoard()
    {
        // Opens the board by its name prefix, which covers the "(Clone)" suffix that instantiated
        // copies get.
        Assert.True(Host.Click(Env.Cast<Transform>().First(t => t.name.StartsWith("Taskpanel")).gameObject));
        Host.RunFrame();
    }

    [Fact]
    public void QuestBoardPaysEachQuestItsGoldAndTakesItsItemsAcrossReloads()
    {
        // 30 of each item, which is more than the three quests here can use up.
        Play.World("Home", new[] { "biomass", "Iron", "Stone", "Steel", "WaterBottle", "Tomato" }.SelectMany(i => Enumerable.Repeat(i, 30)).ToArray());
        // Named as BuildController builds it: the board opens on a click on "Taskpanel_build(Clone)".
        UnityEngine.Object.Instantiate(Prefabs.Taskpanel, new Vector3(55, 0, 50), Quaternion.identity, Env);
        Host.RunFrame();
        OpenBoard();
        Assert.Equal(3, Quests().Length);
        // Each generated quest asks for 3 to 5 of its first item.
        Assert.All(Game.current.questItems, q => Assert.InRange(q._questItem1Req, 3, 5));
        Complete(Quests()[1]);
        Play.Click("Close");
        OpenBoard();
        // A completed quest is replaced, so the board shows three again after reopening.
        Assert.Equal(3, Quests().Length);
        Complete(Quests()[2]);

        // Waits for the autosave so that the replacement quests are on disk before the reload.
        Assert.True(Host.RunUntil(() => Host.Logs.Contains("Saving"), 11));
        var saved = Game.current.questItems.Select(q => q._gold).ToArray();
        Host.LoadScene("Home");
        Host.RunFrame();
        OpenBoard();
        // The quests loaded from disk keep the gold they had before the reload, so the board is
        // not rolled afresh.
        Assert.Equal(saved, Game.current.questItems.Take(2).Select(q => q._gold));
        Assert.Equal(3, Quests().Length);
        Complete(Quests()[1]);
        Play.NoErrors();
    }

    [Fact]
    public void QuestWithTooFewItemsIsRefused()
    {
        Play.World("Home", "Iron", "Iron");
        UnityEngine.Object.Instantiate(Prefabs.Taskpanel, new Vector3(55, 0, 50), Quaternion.identity, Env);
        Host.RunFrame();
        OpenBoard();
        int gold = Game.current.playerGold;
        Assert.True(Host.Click(Quests()[0]._completeQuest.gameObject));
        Host.RunFrame();
        // The refused quest shows "Not enough resources", pays nothing, takes no Iron and stays on
        // the board.
        Assert.Equal(("Not enough resources", gold, 2, 3), (Notice, Game.current.playerGold, Play.Count("Iron"), Quests().Length));

        // Holding the items now, the reopened board counts them and the quest pays.
        Play.Click("Close");
        // Adds 15 of each quest item straight to the inventory list; the board recounts them when
        // it is reopened.
        Game.current.inventoryItems.AddRange(Prefabs.QuestItems.SelectMany(p => Enumerable.Repeat(p.name, 15)));
        OpenBoard();
        // No count is shown in red any more, so every requirement is met.
        Assert.DoesNotContain("<color=#ff0000>", Quests()[0]._questItem1Text.text);
        Complete(Quests()[0]);
        Play.NoErrors();
    }

    [Fact]
    public void ASecondQuestForTheSameItemsIsRefusedOnceTheFirstTookThem()
    {
        // Exactly one set of 3 Iron, 3 Stone and 3 Steel, so only one of the two identical quests
        // can be paid.
        Play.World("Home", "Iron", "Iron", "Iron", "Stone", "Stone", "Stone", "Steel", "Steel", "Steel");
        for (int i = 0; i < 2; i++)
            Game.current.questItems.Add(new QuestItemData { _questIndex = i, _questItem1 = "Iron", _questItem2 = "Stone", _questItem3 = "Steel", _questItem1Req = 3, _questItem2Req = 3, _questItem3Req = 3, _gold = 100 });
        UnityEngine.Object.Instantiate(Prefabs.Taskpanel, new Vector3(55, 0, 50), Quaternion.identity, Env);
        Host.RunFrame();
        OpenBoard();
        Complete(Quests()[0]);
        int gold = Game.current.playerGold;
        // Finds quest 1 by index, because completing quest 0 can reorder or replace the rows.
        Assert.True(Host.Click(Quests().Single(q => q._questIndex == 1)._completeQuest.gameObject));
        Host.RunFrame();
        Assert.Equal(("Not enough resources", gold), (Notice, Game.current.playerGold));
        Play.NoErrors();
    }
}
