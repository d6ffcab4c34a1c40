// The game's scenes, built in code from its own components (the engine scenes are not here), and
// their registration with the engine stand-in.
using CnControls;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each entry becomes a scene built by World. The first six are the planets in travel order,
    /// which the NextPlanet button walks, wrapping back to Home. MultiplayerScene and Tutorial sit
    /// after them, at indices 6 and 7, and get no such button.
    /// </summary>
    public static readonly string[] Worlds = { "Home", "Home_Two", "Snow", "Snow_Two", "Vulcanic", "Volcanic_Two", "MultiplayerScene", "Tutorial" };

    /// <summary>Registers every scene and the Resources prefabs, as the engine's build settings would.</summary>
    public static void RegisterAll()
    {
        // Prefabs.Register runs once, ahead of every scene registration. World reads Prefabs
        // (Bolt, Iron, Crystal, Enemy, Door, ShopItems, QuestItems, BuildableLayer) each time it
        // builds a planet.
        Prefabs.Register();
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Permission", Permission);
        foreach (string world in Worlds)
        {
            // Each lambda captures its own copy of the name, so every registered scene builds the
            // world it was registered under.
            string name = world;
            // Only a builder is registered here; World itself runs when the engine calls that
            // builder, not during RegisterAll.
            Host.RegisterScene(name, () => World(name));
        }
    }

    /// <summary>A planet scene: the player, the world objects' parent, the terrain and the game's screens.</summary>
    public static void World(string sceneName)
    {
        // Resources, the save and the texts wake first: the rest reads them in Awake.
        GameObject general = Build.Go("_GeneralScripts");
        // _GeneralScripts later also gets UIHelper and an AudioSource. The build controller takes
        // this RoofManager back with GetComponent, so this line must stay ahead of that one.
        general.AddComponent<GameplayResources>();
        general.AddComponent<RoofManager>();
        // The root UI object has no parent. It becomes the canvas once its Canvas component is
        // added, and it also carries PlayerStats, GameController, InteractMenuController and
        // FoodWaterSystem.
        GameObject ui = Build.Ui("UI", null);
        // Built with false, like every other screen that starts hidden. SaveController and
        // GameController are both handed this same panel, and GameController gets the bar below as
        // its slider.
        GameObject loading = Build.Panel("Loading", ui, false);
        Slider loadingBar = Build.Slider("LoadingBar", loading);
        SaveController saveController = Build.Go<SaveController>("_SaveController");
        saveController._loadingUI = loading;
        // A TranslationManager that already exists is kept, so this scene adds one only when none
        // is present.
        if (Object.FindObjectOfType<TranslationManager>() == null) Build.Go<TranslationManager>("TranslationManager");
        GameObject audio = Build.Go("_MainAudioSource");
        audio.tag = "MainAudio";
        audio.AddComponent<AudioSource>();

        // Enviroment is the parent of the placed pick-ups and is what AutoSave gets as its
        // enviroment. The Home enemy and door are placed with a null parent, so they are not under
        // it.
        GameObject env = Build.Go("Enviroment");
        Build.Terrain();
        // The beacon stands at (60, 0, 60), apart from PlayerSpawnLoc, which matches the player's
        // own start at (50, 0, 50).
        Build.Go<SpawnBeacon>("SpawnBeacon").transform.position = new Vector3(60, 0, 60);
        Build.Go("PlayerSpawnLoc").transform.position = new Vector3(50, 0, 50);

        Camera cam = Build.MainCamera();
        // The camera starts 10 up and 10 back on z from the player's start (40 against 50), tilted
        // 60 degrees down.
        cam.transform.position = new Vector3(50, 10, 40);
        cam.transform.eulerAngles = new Vector3(60, 0, 0);
        GameObject pivot = Build.Go("PivotPointMainCamera");
        pivot.tag = "PivotPointMainCamera";
        // The pivot sits 2 below the camera. Of the two targets under it, BuildCameraBuild is
        // raised to a height of 20, 12 above the pivot, and both targets go to the build
        // controller.
        pivot.transform.position = new Vector3(50, 8, 40);
        Transform camStart = Build.Go("BuildCameraStart", pivot).transform;
        Transform camBuild = Build.Go("BuildCameraBuild", pivot).transform;
        camBuild.position = new Vector3(50, 20, 40);
        Camera mapCam = Build.Go<Camera>("MapCamera");
        mapCam.orthographic = true;
        mapCam.transform.position = new Vector3(100, 100, 100);
        mapCam.gameObject.AddComponent<Rigidbody>();
        // The two gesture scripts are added disabled, so Unity runs neither their Start nor their
        // Update until something enables them.
        mapCam.gameObject.AddComponent<FingersScript>().enabled = false;
        mapCam.gameObject.AddComponent<DemoScriptZoomPanCamera>().enabled = false;

        // The player.
        GameObject player = Build.Go("PlayerMax");
        // The same player object is later handed as _player to the inventory, the container, the
        // crafting info and the build controller.
        player.tag = "Player";
        player.transform.position = new Vector3(50, 0, 50);
        player.AddComponent<CharacterController>();
        player.AddComponent<AudioSource>().clip = Build.Clip("footstep");
        GameObject character = Build.Go("Character", player);
        character.AddComponent<Animator>();
        GameObject armor = Build.Go("Armor", character);
        // Armor and HeadArmor start with the armor_red material; PlayerStats gets both objects
        // together with the armor_naked material.
        Build.Renderer(armor, "armor_red");
        GameObject headArmor = Build.Go("HeadArmor", character);
        Build.Renderer(headArmor, "armor_red");
        // PlayerControllerManager is filled in over the whole method. Speed, model, camera and
        // sound are set here; the pick-up button, pick-up panel, inventory and ray gun follow as
        // they are built. Its fields are complete only once World has finished.
        PlayerControllerManager pcm = player.AddComponent<PlayerControllerManager>();
        pcm._movementSpeed = 5;
        pcm._charTransform = character.transform;
        pcm._mainCameraGo = cam.gameObject;
        pcm._pickUpSound = Build.Clip("pickup");

        // The screens.
        GameObject canvas = ui;
        canvas.AddComponent<Canvas>();
        Build.Notifications(canvas);
        // One dialog object serves GameController, InteractMenuController and, in Home, the
        // portal.
        GameObject dialog = Build.DialogPrefab();
        // UIHelper gets its own AudioSource on the same _GeneralScripts object, and the click clip
        // as its button sound.
        UIHelper helper = general.AddComponent<UIHelper>();
        general.AddComponent<AudioSource>();
        helper._buttonSound = Build.Clip("click");

        // These three components sit on the root UI object. The game's and menu's fields are set
        // near the end, once every screen they point at exists.
        PlayerStats stats = ui.AddComponent<PlayerStats>();
        GameController game = ui.AddComponent<GameController>();
        InteractMenuController menu = ui.AddComponent<InteractMenuController>();
        // Templates made once and shared. Copies of slot become the armor slot, the production
        // slots and the sale slot; the inventory and the container take slot as is. slotItem
        // serves the inventory, the container and the production screen's default. buttonUi serves
        // the crafting list, the shop and the plant inventory.
        GameObject slot = UiPrefabs.Slot(), slotItem = UiPrefabs.SlotItem(), buttonUi = UiPrefabs.ButtonUi();

        // Movement controls: joystick, shoot, pick up, menus, minimap.
        GameObject movement = Build.Ui("Movement", canvas);
        // Movement is the on-screen HUD that the menu gets as _movementUI. The HUD stat texts and
        // sliders, the gold and money texts and the weapon slider are all placed on it.
        Build.Ui("Joystick", movement).AddComponent<SimpleJoystick>();
        // Shown by its images (TriggerEnterSelectObject enables them), hidden until a pick-up is near.
        GameObject interact = Build.Button("PickUp_Button", movement, () => pcm.pickUpItem(), "Pick up").gameObject;
        interact.GetComponent<Image>().enabled = false;
        pcm._interactButton = interact;
        pcm._interactButtonInner = Build.Image("Inner", interact).gameObject;
        pcm._interactButtonInner.GetComponent<Image>().enabled = false;
        Build.Button("Shoot_Button", movement, () => pcm.shootLaser(), "Shoot");
        Build.Button("Inventory_Button", movement, () => menu.showPlayerInventoryUI(), "Inventory");
        Build.Button("Crafting_Button", movement, () => menu.openCraftingMenu(), "Crafting");
        Build.Button("Options_Button", movement, () => menu.openCloseOptions(), "Options");
        // The Map button sits on the minimap. minimap._largeMap and largeMap._largeMapUI both
        // point at the one hidden LargeMap panel, which opens from the minimap and closes from its
        // own button.
        MinimapController minimap = Build.Ui("Minimap", movement).AddComponent<MinimapController>();
        Build.Button("Map_Button", minimap.gameObject, () => minimap.openLargeMap(), "Map");
        GameObject largeMapUi = Build.Panel("LargeMap", canvas, false);
        LargeMap largeMap = largeMapUi.AddComponent<LargeMap>();
        largeMap._largeMapUI = largeMapUi;
        Build.Button("Close", largeMapUi, () => largeMap.closeUI(), "Close");
        minimap._largeMap = largeMapUi;

        // The ItemPickUp holder stays active while its inner Panel starts hidden; the player
        // controller gets the ItemPickUpUI.
        ItemPickUpUI pickUpUi = Build.Ui("ItemPickUp", canvas).AddComponent<ItemPickUpUI>();
        pickUpUi._itemPickUpPanel = Build.Panel("Panel", pickUpUi.gameObject, false);
        pickUpUi._itemName = Build.Text("Name", pickUpUi._itemPickUpPanel);
        pickUpUi._itemIcon = Build.Image("Icon", pickUpUi._itemPickUpPanel);
        pcm._itempickupUI = pickUpUi;

        // The inventory screen and the panels that open beside it.
        // Screens that start shown are hidden by the game itself once everything has started.
        Build.Go<DisableSceneObjcts>("_DisableGo");
        // PlayerInventoryUI, InventoryUI and PlayerStatsUI are the panels built without false and
        // marked ObjectToDisable. Every other screen under PlayerInventoryUI is built with false.
        GameObject playerInventoryUi = Build.Panel("PlayerInventoryUI", canvas);
        playerInventoryUi.AddComponent<ObjectToDisable>();
        Build.Button("Close", playerInventoryUi, () => menu.closeUI(), "Close");
        GameObject inventoryUi = Build.Panel("InventoryUI", playerInventoryUi);
        inventoryUi.AddComponent<ObjectToDisable>();
        PlayerInventory inventory = inventoryUi.AddComponent<PlayerInventory>();
        // _defaultSlotGO is the same slotItem template as _slotItemUIObject, and _inventorySlots
        // is set to 20.
        inventory._slotUIObject = slot;
        inventory._slotItemUIObject = slotItem;
        inventory._defaultSlotGO = slotItem;
        inventory._inventorySlots = 20;
        inventory._slotsGO = Build.Ui("Slots_Player", inventoryUi);    // item names read "<item>&Slots_Player"
        inventory._player = player;
        inventory._food = Build.Clip("food");
        inventory._drink = Build.Clip("drink");
        inventory._herb = Build.Clip("herb");
        Build.Button("Stack", inventoryUi, () => inventory.stackOnClick(), "Stack");
        inventory._useSplitContainerUI = Build.Ui("UseSplit", inventoryUi);
        // The Use button gets no click handler here and starts inactive.
        inventory._useItemButton = Build.Button("Use", inventory._useSplitContainerUI, null, "Use").gameObject;
        inventory._useItemButton.SetActive(false);
        Build.Button("Split", inventory._useSplitContainerUI, () => inventory.splitItem(), "Split");
        Build.Button("Delete", inventory._useSplitContainerUI, () => inventory.deleteSelectedItem(), "Delete");
        Build.Button("Info", inventory._useSplitContainerUI, () => inventory.openInfoUI(), "Info");
        GameObject infoUi = Build.Panel("InfoUI", canvas, false);
        InventoryInfoWindow info = infoUi.AddComponent<InventoryInfoWindow>();
        info._itemName = Build.Text("Name", infoUi);
        info._itemDescription = Build.Text("Description", infoUi);
        info._itemIcon = Build.Image("Icon", infoUi);
        Build.Button("Close", infoUi, () => info.closeWindow(), "Close");
        inventory._infoUI = infoUi;
        pcm._playerInventory = inventory;
        FoodWaterSystem foodWater = ui.AddComponent<FoodWaterSystem>();
        inventory._foodWaterSystem = foodWater;

        GameObject statsUi = Build.Panel("PlayerStatsUI", playerInventoryUi);
        statsUi.AddComponent<ObjectToDisable>();
        // Name, HP and XP are built twice: once on the HUD (with Level) and once inside
        // PlayerStatsUI on the inventory screen. PlayerStats holds both sets.
        stats._charName = Build.Text("Name", movement);
        stats._charHP = Build.Text("HP", movement);
        stats._charXP = Build.Text("XP", movement);
        stats._charLevel = Build.Text("Level", movement);
        stats._hpSlider = Build.Slider("HPSlider", movement);
        stats._xpSlider = Build.Slider("XPSlider", movement);
        stats._charNameInventory = Build.Text("Name", statsUi);
        stats._charHPInventory = Build.Text("HP", statsUi);
        stats._charXPInventory = Build.Text("XP", statsUi);
        stats._hpSliderInventory = Build.Slider("HPSlider", statsUi);
        stats._xpSliderInventory = Build.Slider("XPSlider", statsUi);
        stats._energyInventory = Build.Slider("Energy", statsUi);
        // With chained assignment, PlayerStats and FoodWaterSystem hold the very same Food and
        // Water Text objects.
        stats._foodPercent = foodWater._foodPercent = Build.Text("Food", statsUi);
        stats._waterPercent = foodWater._waterPercent = Build.Text("Water", statsUi);
        stats._fireResistance = Build.Text("Fire", statsUi);
        stats._coldResistance = Build.Text("Cold", statsUi);
        stats._poisionResistance = Build.Text("Poison", statsUi);
        stats.charArmor = armor;
        stats.charHeadArmor = headArmor;
        stats._materialNaked = Build.Material("armor_naked");
        // The armor slot is a copy of the slot template placed in PlayerStatsUI. The template must
        // carry a SlotHandler, or GetComponent returns null and setting _slotType throws.
        stats._armorSlot = Object.Instantiate(slot, statsUi.transform);
        stats._armorSlot.name = "armo_slot";
        stats._armorSlot.GetComponent<SlotHandler>()._slotType = "ANY";
        stats.playerInventory = inventory;
        // The death screen starts hidden, and its Respawn button calls reloadScene.
        stats._deathScreen = Build.Panel("DeathScreen", canvas, false);
        Build.Button("Reload", stats._deathScreen, () => stats.reloadScene(), "Respawn");
        // As a child of the player, the level-up effect moves with them; it starts inactive.
        stats._levelUpEffect = Build.Go("LevelUpEffect", player);
        stats._levelUpEffect.SetActive(false);

        // Crafting menu and the building info: on the canvas, openCraftingMenu shows them without the inventory screen.
        GameObject craftingUi = Build.Panel("CraftingUI", canvas, false);
        BuildableObjectsConstructor constructor = craftingUi.AddComponent<BuildableObjectsConstructor>();
        constructor.buttonObject = buttonUi;
        constructor.container = Build.Ui("Buttons", craftingUi);
        Build.Button("CloseCrafting", craftingUi, () => menu.closeUI(), "Close");
        GameObject craftableUi = Build.Panel("CraftableObjectUI", canvas, false);
        // The info component gets the constructor, and the build controller later gets this info
        // component, linking the crafting screens to building.
        CraftableBuildableInfoUI craftable = craftableUi.AddComponent<CraftableBuildableInfoUI>();
        craftable._itemName = Build.Text("Name", craftableUi);
        craftable._itemDesc = Build.Text("Desc", craftableUi);
        craftable._itemResources = Build.Text("Resources", craftableUi);
        // LearnOrBuild gets no click handler here; its label starts as Build.
        craftable._learnorBuildButton = Build.Button("LearnOrBuild", craftableUi, null, "Build");
        craftable._buildingImage = Build.Image("Image", craftableUi);
        craftable._player = player;
        craftable._buildableObjectsConstructor = constructor;

        // The build controller and its screens.
        GameObject buildUi = Build.Panel("BuildUI", canvas, false);
        GameObject gridUi = Build.Panel("GridUI", canvas, false);
        // The build controller lives on its own object, not on the canvas, and is handed both
        // build screens, which start hidden.
        BuildController builder = Build.Go<BuildController>("_BuildController");
        builder._buildUI = buildUi;
        builder._gridUI = gridUi;
        builder._player = player;
        builder._buildStartPosition = Build.Go("BuildStartPosition", player).transform;
        builder._buildStartPosition.localPosition = new Vector3(0, -1, 4);    // below the ground, so the camera's line to it meets the ground
        builder._selectedMaterial = Build.Material("selected");
        builder._notAbleToBuildMaterial = Build.Material("notAbleToBuild");
        builder._startingMaterial = Build.Material("standard");
        builder.layer = Prefabs.BuildableLayer;
        builder._craftableBuildableInfoUI = craftable;
        // Fetched from _GeneralScripts, where RoofManager was added at the top of the method.
        builder._roofManager = general.GetComponent<RoofManager>();
        builder._buildCameraStartPos = camStart;
        builder._buildCameraBuildPos = camBuild;
        // Build, Rotate, Cancel and the four arrow buttons each call one BuildController method
        // with no arguments.
        Build.Button("Build", buildUi, () => builder.setIsBuilt(), "Build");
        Build.Button("Rotate", buildUi, () => builder.rotateBuildableObject(), "Rotate");
        Build.Button("Cancel", buildUi, () => builder.cancleUI(), "Cancel");
        Build.Button("MoveLeft", buildUi, () => builder.moveLeft(), "<");
        Build.Button("MoveRight", buildUi, () => builder.moveRight(), ">");
        Build.Button("MoveUp", buildUi, () => builder.moveUp(), "^");
        Build.Button("MoveDown", buildUi, () => builder.moveDown(), "v");

        // Containers (and the ship's cargo).
        GameObject containerUi = Build.Panel("ItemContainerUI", playerInventoryUi, false);
        // One ItemContainerUI serves containers and the ship's cargo. The inventory holds it
        // twice, as _itemUI and _itemContainerUI, and the menu holds its panel as _shipShopMenu.
        ItemContainerUI container = containerUi.AddComponent<ItemContainerUI>();
        container._slotUIObject = slot;
        container._slotItemUIObject = slotItem;
        container._defaultSlotGO = slotItem;
        container._slotsGOItemCont = Build.Ui("Slot_Container", containerUi);    // item names read "<item>&Slot_Container"
        container._player = player;
        container._playerInv = inventory;
        container._goldGainText = Build.Text("GoldGain", containerUi);
        // Sell sits on the container panel but calls the inventory's sellItemsShip.
        container._shipShopSellButton = Build.Button("Sell", containerUi, () => inventory.sellItemsShip(), "Sell").gameObject;
        container._itemName = Build.Input("Name", containerUi);
        // onEndEdit passes the typed text, which is dropped; setUIName is given the input field
        // itself.
        container._itemName.onEndEdit.AddListener(_ => container.setUIName(container._itemName));
        inventory._itemUI = container;
        inventory._itemContainerUI = container;
        // ShipShopInfo is only created here, hidden, and is handed to the menu near the end.
        GameObject shipShopInfo = Build.Panel("ShipShopInfo", playerInventoryUi, false);

        // The item shop: on the canvas, showInteractMenuShop shows it without the inventory screen.
        GameObject itemShopUi = Build.Panel("ItemShopUI", canvas, false);
        // The shop component sits on a child named Shop, not on the panel. itemList and
        // _listContent are the same Basket object, and Prefabs.ShopItems is appended to whatever
        // _shopItems already holds.
        ItemShopController shop = Build.Ui("Shop", itemShopUi).AddComponent<ItemShopController>();
        shop.buttonObject = buttonUi;
        shop.listItemObject = UiPrefabs.ButtonUi("ShopListItem");
        shop.itemList = Build.Ui("Basket", itemShopUi);
        shop._listContent = shop.itemList;
        shop._itemsCost = Build.Text("Cost", itemShopUi);
        shop._playerGold = Build.Text("Gold", itemShopUi);
        shop._playerMoney = Build.Text("Money", itemShopUi);
        shop._playerInv = inventory;
        shop._shopItems.AddRange(Prefabs.ShopItems);
        Build.Button("Buy", itemShopUi, () => shop.buyItemsInList(), "Buy");
        Build.Button("Close", itemShopUi, () => menu.closeUI(), "Close");

        // The production screen.
        GameObject prodUi = Build.Panel("ProducableBuildingUI", playerInventoryUi, false);
        // The production screen lives under the inventory screen, hidden; the menu gets it as
        // _producableBuildingUI.
        ProducableBuildingInfoUI prod = prodUi.AddComponent<ProducableBuildingInfoUI>();
        prod._plantname = Build.Text("Name", prodUi);
        prod._timeToHarvest = Build.Text("Time", prodUi);
        prod._producableEnergyPercent = Build.Text("Energy", prodUi);
        prod._plantImage = Build.Image("Image", prodUi);
        prod._intakeSlider = Build.Slider("Intake", prodUi);
        prod.scroll = Build.Ui("Scroll", prodUi).AddComponent<ScrollRect>();
        prod._listContent = Build.Ui("Content", prod.scroll.gameObject);
        prod._toProduceGoUIContainer = prod._listContent;
        // The production screen gets its own slot item rather than the shared template, because
        // the next line adds a Button to it, and that Button would otherwise land on the
        // inventory's and container's template too.
        prod._slotItemUIObject = UiPrefabs.SlotItem();
        prod._slotItemUIObject.AddComponent<Button>().interactable = false;    // taken by a click once done (disableFirstProduceSlot)
        prod._defaultSlotGO = slotItem;
        prod._toProduceUIGO = UiPrefabs.ProdItem(false);
        prod._toProduceOneUIGO = UiPrefabs.ProdItem(true);
        // Copies the slot template into the production panel under the given name; it is used for
        // the intake slot and the three outtake slots.
        GameObject ProdSlot(string name)
        {
            GameObject s = Object.Instantiate(slot, prodUi.transform);
            s.name = name;
            return s;
        }
        prod._intakeSlot = ProdSlot("Intake");
        prod._produceSlot = ProdSlot("Outtake");
        prod._produceSlot2 = ProdSlot("Outtake2");
        prod._produceSlot3 = ProdSlot("Outtake3");
        // A slot's first child is its item: the slot images are the slots' own backgrounds.
        prod._intakeSlotImg = prod._intakeSlot.GetComponent<Image>();
        prod._produceSlotImg = prod._produceSlot.GetComponent<Image>();
        prod._produceSlotImg2 = prod._produceSlot2.GetComponent<Image>();
        prod._produceSlotImg3 = prod._produceSlot3.GetComponent<Image>();
        Build.Button("AddEnergy", prodUi, () => prod.addEnergy(), "Add energy");
        prod._lowerTimeButton = Build.Button("LowerTime", prodUi, () => prod.lowerTimeBy(), "Lower time").gameObject;
        // The first lower-time button gets 10 as its time to lower and 5 as its cost. The video
        // button below gets the same 10 and keeps its default cost.
        LowerTimeButton lowerTime = prod._lowerTimeButton.AddComponent<LowerTimeButton>();
        (lowerTime._timeToLower, lowerTime._timeToLowerCost) = (10, 5);
        prod._lowerTimeButtonAdd = Build.Button("LowerTimeVideo", prodUi, () => prod.lowerTimeByVideo(), "Video").gameObject;
        prod._lowerTimeButtonAdd.AddComponent<LowerTimeButton>()._timeToLower = 10;

        // Quests.
        GameObject tasksUi = Build.Panel("TasksPanelUI", playerInventoryUi, false);
        // Quests get a row template, the Quests list object and the possible quest items from
        // Prefabs.
        QuestController quests = tasksUi.AddComponent<QuestController>();
        quests._questListUIGO = UiPrefabs.QuestRow();
        quests._questList = Build.Ui("Quests", tasksUi);
        quests._possibleQuestItems = Prefabs.QuestItems;

        // Online: account, players and the player shop.
        GameObject onlineUi = Build.Ui("Online", canvas);
        // This FirebaseAuth is the game's component, since AddComponent needs a Component type; it
        // is not the Firebase.Auth class, which this file does not import.
        FirebaseAuth firebase = onlineUi.AddComponent<FirebaseAuth>();
        firebase._loginUI = Build.Panel("LoginUI", onlineUi, false);
        firebase._email = Build.Input("Email", firebase._loginUI);
        firebase._password = Build.Input("Password", firebase._loginUI);
        // Register and Login start visible; Confirm, which calls createUser, and Back start
        // inactive.
        firebase._confirmButton = Build.Button("Confirm", firebase._loginUI, () => firebase.createUser(), "Confirm").gameObject;
        firebase._registerButton = Build.Button("Register", firebase._loginUI, () => firebase.registereButtonOnClick(), "Register").gameObject;
        firebase._loginButton = Build.Button("Login", firebase._loginUI, () => firebase.signInUser(), "Login").gameObject;
        firebase._backToLogin = Build.Button("BackToLogin", firebase._loginUI, () => firebase.goBackToLogin(), "Back").gameObject;
        firebase._confirmButton.SetActive(false);
        firebase._backToLogin.SetActive(false);
        // The Players button goes on the HUD and is kept in a local, so the tutorial can be handed
        // it.
        GameObject playersButton = Build.Button("Players", movement, () => firebase.setUsersUIActive(), "Players").gameObject;
        firebase._usersUI = Build.Panel("UsersUI", onlineUi, false);
        firebase.userList = Build.Ui("UserList", firebase._usersUI);
        firebase._userButton = UiPrefabs.ButtonUi("UserButton");
        firebase._loadingUI = Build.Panel("OnlineLoading", onlineUi, false);
        // The player shop: the list, the selling part (hidden when full or visiting) and the gold to pick up.
        GameObject mpShopUi = Build.Panel("MultiplayerShopUI", playerInventoryUi, false);
        // The player shop lives under the inventory screen. Its list, list template, item limit
        // text, selling part and gold panel all go to the same FirebaseAuth component.
        firebase.itemList = Build.Ui("ShopItems", mpShopUi);
        firebase.listItemObject = UiPrefabs.ButtonUi("MpShopItem");
        firebase._maxItemCount = Build.Text("MaxItems", mpShopUi);
        firebase._sellItemUI = Build.Ui("SellItemUI", mpShopUi);
        firebase._valueForSale = Build.Input("Price", firebase._sellItemUI);
        // The sale slot is another copy of the slot template, named MP_SHOP; its drop handler gets
        // the player's inventory.
        firebase._toSaleSlot = Object.Instantiate(slot, firebase._sellItemUI.transform);
        firebase._toSaleSlot.name = "MP_SHOP";
        firebase._toSaleSlot.AddComponent<MpShopDropHandler>()._playerInventory = inventory;
        Build.Button("Sell", firebase._sellItemUI, () => firebase.writeUserStoreItem(), "Sell");
        firebase._getGoldUI = Build.Panel("GetGoldUI", mpShopUi);
        firebase._getGold = Build.Text("Gold", firebase._getGoldUI);
        Build.Button("GetGold", firebase._getGoldUI, () => firebase.getUserGold(), "Collect");
        firebase._playerInventory = inventory;
        // The shop stand in the world: a click opens the player shop (the visited player's in MultiplayerScene).
        Build.Go<MultiplayerShopController>("MultiplayerShop")._firebaseAuth = firebase;

        // In-app purchase and options.
        GameObject iapUi = Build.Panel("IAPUI", canvas, false);
        IAPController iap = iapUi.AddComponent<IAPController>();
        iap._gold = Build.Text("Gold", iapUi);
        iap._spaceBucks = Build.Text("SpaceBucks", iapUi);
        // The store's buttons, one per product the controller credits.
        for (int i = 1; i <= 5; i++)
        {
            // The loop makes five buttons, spacebucks.1 to spacebucks.5, each used both as the
            // button's name and as its product id. A completed purchase goes to Fulfill and a
            // failed one to purchaseFailed; the button itself gets no click handler here.
            IAPButton buy = Build.Button("spacebucks." + i, iapUi, null, "Space bucks " + i).gameObject.AddComponent<IAPButton>();
            buy.productId = "spacebucks." + i;
            buy.onPurchaseComplete.AddListener(iap.Fulfill);
            buy.onPurchaseFailed.AddListener(iap.purchaseFailed);
        }
        // Kept in a local for the tutorial, like the Players button.
        GameObject iapButton = Build.Button("IAP_Button", movement, () => game.openCloseIAPUI(), "Space bucks").gameObject;
        GameObject optionsUi = Build.Panel("OptionsUI", canvas, false);
        Build.Button("Menu", optionsUi, () => game.goBackToMenu(), "Menu");
        // Kept in a local for the tutorial.
        GameObject worldMapButton = Build.Button("WorldMap", optionsUi, () => game.goBackToMenuWorldMap(), "World map").gameObject;
        // Travel on to the next of the six planets, with the game's dialog.
        int planet = System.Array.IndexOf(Worlds, sceneName);
        // planet + 1 wraps modulo 6. For example, Snow_Two (3) leads to Vulcanic (4), and
        // Volcanic_Two (5) leads back to Home (0). MultiplayerScene (6) and Tutorial (7) fail
        // planet < 6 and get no button.
        if (planet < 6) Build.Button("NextPlanet", optionsUi, () => game.goToLevel(Worlds[(planet + 1) % 6]), Worlds[(planet + 1) % 6]);
        Build.Button("ResetPassword", optionsUi, () => firebase.resetPassword(), "Reset password");

        // Saving.
        AutoSave autoSave = Build.Go<AutoSave>("_AutoSave");
        // AutoSave gets the Enviroment parent, a hidden Saving image on the canvas, the stats and
        // the FirebaseAuth component.
        autoSave.enviroment = env;
        autoSave._savingImage = Build.Image("Saving", canvas).gameObject;
        autoSave._savingImage.SetActive(false);
        autoSave._playerStats = stats;
        autoSave._firebase = firebase;
        // Save calls AutoSave and DeleteSaves calls the SaveController. Both buttons are kept in
        // locals for the tutorial.
        GameObject saveButton = Build.Button("Save", optionsUi, () => autoSave.saveGame(), "Save").gameObject;
        GameObject deleteSavesButton = Build.Button("DeleteSaves", optionsUi, () => saveController.deleteSaves(), "Delete saves").gameObject;

        // GameController is wired only here, once the loading screen, IAP panel, FirebaseAuth,
        // camera, dialog and AutoSave all exist.
        game._loadingUI = loading;
        game.slider = loadingBar;
        game._iapUI = iapUi;
        game._firebaseAuth = firebase;
        game._camera = cam.gameObject;
        game._dialogPrefab = dialog;
        game._moneyText = Build.Text("Money", movement);
        game.goldText = Build.Text("Gold", movement);
        game._autosave = autoSave;

        // The menu receives every screen built above. shopUI and _itemShopUI are the same
        // ItemShopUI panel, and _shipShopMenu is the container panel.
        menu.playerInventoryUI = playerInventoryUi;
        menu._movementUI = movement;
        // PlantsInventoryUI is first created here, hidden under the inventory screen, and its
        // PlantInventory gets the shared buttonUi template.
        menu.plantsInventoryUI = Build.Panel("PlantsInventoryUI", playerInventoryUi, false);
        menu.plantsInventoryUI.AddComponent<PlantInventory>().buttonObject = buttonUi;
        menu.shopUI = itemShopUi;
        menu._shipShopMenu = containerUi;
        menu._producableBuildingUI = prodUi;
        menu._itemShopUI = itemShopUi;
        menu._optionsUI = optionsUi;
        menu._tasksPanelUI = tasksUi;
        menu._multiplayerShopUI = mpShopUi;
        menu.craftingUI = craftingUi;
        menu.inventoryUI = inventoryUi;
        menu.playerStatsUI = statsUi;
        menu.craftableObjectUI = craftableUi;
        // On the canvas: the item shop's screen shows without the inventory screen.
        menu._deleteItemButton = Build.Button("DeleteObject", canvas, () => menu.destoryCurrentObj(), "Remove").gameObject;
        menu._deleteItemButton.SetActive(false);
        menu._dialogPrefab = dialog;
        menu._shipShopInfo = shipShopInfo;
        menu._firebaseAuth = firebase;

        // The player's gun.
        GameObject gun = Build.Go("RayGun", player);
        // The gun is a child of the player with its own AudioSource. Shots come from ShootPos, 1
        // up and 1 ahead of the gun, and Prefabs.Bolt is its bullet.
        gun.AddComponent<AudioSource>();
        RayGun rayGun = gun.AddComponent<RayGun>();
        rayGun.bullet = Prefabs.Bolt;
        rayGun.shootPos = Build.Go("ShootPos", gun).transform;
        rayGun.shootPos.localPosition = new Vector3(0, 1, 1);
        rayGun._laserShoot = Build.Clip("laser");
        rayGun._weaponSLider = Build.Slider("Weapon", movement);
        // The weapon slider on the HUD starts full at 100 and gets a Fill image as its child; the
        // steam object starts inactive.
        rayGun._weaponSLider.value = 100;
        Build.Image("Fill", rayGun._weaponSLider.gameObject);
        rayGun._steamAndSound = Build.Go("Steam", gun);
        rayGun._steamAndSound.SetActive(false);
        // This is the last PlayerControllerManager field World sets.
        pcm._rayGun = rayGun;

        // The tutorial block has to come after the world map, save, delete saves, Players and IAP
        // buttons, since it is handed all of them. TutScreen and ShortQuest are built without
        // false, so they start shown.
        if (sceneName == "Tutorial")
        {
            TutorialController tutorial = Build.Go<TutorialController>("_Tutorial");
            GameObject tutScreen = Build.Panel("TutScreen", canvas);
            tutScreen.tag = "TutScreen";
            tutorial._firstScreenInfo = tutScreen;
            tutorial._shortQuest = Build.Panel("ShortQuest", canvas);
            tutorial._toWorldMap = worldMapButton;
            tutorial._save1 = saveButton;
            tutorial._save2 = deleteSavesButton;
            tutorial._online = playersButton;
            tutorial._currencie = iapButton;
        }

        // The level's own objects: pick-ups to gather; in Home an enemy on its path, a door and a
        // portal to Snow; in Snow the map's exit.
        if (sceneName == "MultiplayerScene") return;
        // Three pick-ups are placed under Enviroment, each with its own name: two iron a few units
        // apart and one crystal. MultiplayerScene returns before this point and gets none of the
        // level objects.
        Prefabs.Place(Prefabs.Iron, env.transform, new Vector3(80, 0, 30), "iron_1");
        Prefabs.Place(Prefabs.Iron, env.transform, new Vector3(83, 0, 32), "iron_2");
        Prefabs.Place(Prefabs.Crystal, env.transform, new Vector3(86, 0, 28), "crystal_1");
        if (sceneName == "Home")
        {
            // The path's two points lie 20 apart on z (90 and 110). The enemy starts on the first
            // point, and its WanderingAI takes the path's Waypoints.
            GameObject path = Build.Go("EnemyPath");
            Build.Go("Point", path).transform.position = new Vector3(120, 0, 90);
            Build.Go("Point", path).transform.position = new Vector3(120, 0, 110);
            path.AddComponent<Waypoints>().pointsEditor = new Transform[2];
            Prefabs.Place(Prefabs.Enemy, null, new Vector3(120, 0, 90)).GetComponent<WanderingAI>()._waypoints = path.GetComponent<Waypoints>();
            Prefabs.Place(Prefabs.Door, null, new Vector3(80, 0, 80));
            // The portal stands at (30, 0, 80) with a 2 by 3 by 2 box; it loads Snow and uses the
            // shared dialog.
            PortalController portal = Build.Go<PortalController>("Portal");
            portal.transform.position = new Vector3(30, 0, 80);
            Build.Box(portal.gameObject, new Vector3(2, 3, 2), true);
            portal._sceneToLoad = "Snow";
            portal._dialogPrefab = dialog;
        }
        if (sceneName == "Snow")
        {
            // The exit stands at (20, 0, 20) with a 4 by 3 by 4 box.
            MapExit exit = Build.Go<MapExit>("MapExit");
            exit.transform.position = new Vector3(20, 0, 20);
            Build.Box(exit.gameObject, new Vector3(4, 3, 4), true);
        }
    }
}
