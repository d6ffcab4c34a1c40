// The game's Resources prefabs (folders Buildable, Plants, PickUps, PlayerSkins, Extras) and the
// prefabs scenes reference directly (enemy, bolt, door, minimap icon): engine assets this
// repository does not hold, built in code from the game's own components with the values an
// inspector would hold and blank placeholder art. Item prefab names are their inventory IDs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds every game prefab and keeps it both in a named field and in All, keyed by its name.
/// Prefabs given a folder are also passed to Host.RegisterPrefab under that folder. Register does
/// all the work in a fixed order, because later prefabs point at earlier ones: produce before
/// plants, plants before seeds, the crate before the shop, Bolt before the enemy's gun. The small
/// helpers add and fill components, and Add records each result. Before registration, Serialized
/// replaces null strings and collections on every stored prefab. Place instantiates a stored prefab
/// into a scene.
/// </summary>
public static class Prefabs
{
    /// <summary>Layer of every buildable and its children: BuildController.layer, so its linecast skips the preview.</summary>
    public const string BuildableLayer = "Buildable";

    /// <summary>
    /// Keys are prefab names, and item prefabs are named by inventory ID, so lookups by ID such as
    /// ArmorMaterial read from here. Adding a second prefab with the same name replaces the first.
    /// </summary>
    public static readonly Dictionary<string, GameObject> All = new Dictionary<string, GameObject>();
    public static GameObject Biomass, Iron, Stone, Crystal, Steel, WaterBottle, Tomato, Healherb, SeedTomato, SeedHealherb;
    public static GameObject ArmorRed, ArmorBlue, ArmorNaked;
    public static GameObject PlantTomato, PlantHealherb;
    public static GameObject Chest, Floor, Roof, Workshop, Planter, Taskpanel, ItemShop, ShipShop, Lantern;
    public static GameObject ShopCrate, ShipPlatform, Pouch;
    public static GameObject Enemy, Bolt, Door, MinimapIcon;
    /// <summary>ItemShopController._shopItems and QuestController._possibleQuestItems.</summary>
    public static GameObject[] ShopItems, QuestItems;

    /// <summary>
    /// This holds only prefabs added with a folder. Prefabs added with a null folder, such as
    /// Enemy, Bolt, Door and MinimapIcon, stay in All and are never passed to Host.
    /// </summary>
    static readonly List<(string folder, GameObject prefab)> registered = new List<(string, GameObject)>();
    /// <summary>
    /// One highlight material is shared by every pickable and the enemy. It is rebuilt on each
    /// Register.
    /// </summary>
    static Material selected;

    /// <summary>Builds the prefabs and registers them; again after Host.Reset, otherwise once.</summary>
    public static void Register()
    {
        // The check asks Resources whether the loaded Buildable set still contains this Chest.
        // Testing the static field alone is not enough, because it keeps its value after a reset
        // while the registration does not.
        if (Chest != null && Resources.LoadAll<GameObject>("Buildable").Contains(Chest)) return;
        // Clearing both collections keeps prefabs from an earlier build out of All and out of the
        // new registration.
        All.Clear();
        registered.Clear();
        // This must exist before any item is built, because Pickable and EnemyPrefab copy the
        // reference.
        selected = Build.Material("mat_selected");

        // PickUps: resources, crafted goods, food, water, healing plant, seeds.
        Biomass = Resource("biomass", "Biomass", 50, 1, 2, "Plant matter. Fuels machines.");
        Iron = Resource("Iron", "Iron", 20, 5, 10, "Iron ore.");
        Stone = Resource("Stone", "Stone", 30, 2, 4, "Building stone.");
        Crystal = Resource("Crystal", "Crystal", 10, 25, 0, "A rare crystal.");
        Steel = Item("PickUps", "Steel", "Steel", 20, 15, 0, "Made in the workshop.");
        WaterBottle = Item("PickUps", "WaterBottle", "Water bottle", 10, 3, 5, "Drink it. Waters planters.", "WATER");
        Tomato = Produce("Tomato", "Tomato", 20, 4, 6, "Food.", "FOOD", "seed_tomato");
        Healherb = Produce("Healherb", "Healing herb", 10, 8, 12, "Heals.", "HEALINGPLANT", "seed_healherb");
        // Plants need their produce already built, and the seeds below need these plants for
        // _usableItem.
        PlantTomato = PlantOf("Plant_tomato", Tomato, 60);
        PlantHealherb = PlantOf("Plant_healherb", Healherb, 90);
        SeedTomato = Seed("seed_tomato", "Tomato seed", 3, PlantTomato, 60);
        SeedHealherb = Seed("seed_healherb", "Healing herb seed", 6, PlantHealherb, 90);
        // Steel needs 2 Iron and 1 Stone with time 30. The parts fill recipe slots 0 and 1 in the
        // order given.
        Recipe(Steel, 30, (Iron, 2), (Stone, 1));
        Recipe(WaterBottle, 20, (Biomass, 3));

        // PlayerSkins: armour, named like its material (Character.armourName, PlayerStats.getInvItem).
        ArmorRed = Armor("armor_red", "Red armour", 0, 5, 5, 5, 0);
        ArmorBlue = Armor("armor_blue", "Blue armour", 250, 10, 20, 10, 20);
        ArmorNaked = Armor("armor_naked", "No armour", 0, 0, 0, 0, 0);

        // Extras: respawned from the save, not inventory items.
        ShopCrate = Container(Build.Prefab("Shop_crate"), 12, true);
        // Pickable adds the renderer, trigger and SaveObjectHelper, so the crate can be selected
        // and taken like an item.
        Pickable(ShopCrate);
        Add("Extras", ShopCrate);
        // Preset contents list one entry per item: three biomass and one Iron fill the 4-slot
        // pouch.
        Pouch = Container(Build.Prefab("Pouch"), 4, true, "biomass", "biomass", "biomass", "Iron");
        Pickable(Pouch);
        Add("Extras", Pouch);
        ShipPlatform = Build.Prefab("ShipShop_platform");
        Build.Renderer(ShipPlatform, "mat_platform");
        Build.Box(ShipPlatform, new Vector3(4, 0.2f, 4));
        ShipPlatform.AddComponent<SaveObjectHelper>();
        ShipPlatform.AddComponent<ShipShopPlatform>();
        Add("Extras", ShipPlatform);

        // Buildable: names hold "build" (ButtonUI opens the info window only then).
        Chest = Buildable("Chest_build", "chest", new Vector3(1.2f, 1, 0.8f), 1, 0, (Biomass, 10), (Iron, 2));
        Container(Chest, 8, false);
        Floor = Buildable("Floor_build", "floor", new Vector3(4, 3, 4), 1, 0, (Biomass, 5), (Stone, 2));
        Floor.AddComponent<OnBuildingInteract>();
        SnapPoint(Floor, "SnapPoint_Roof", new Vector3(0, 3, 0));
        Roof = Buildable("Roof_Snap_build", "roof", new Vector3(4, 0.3f, 4), 1, 0, (Biomass, 5), (Stone, 1));
        Roof.GetComponent<BoxCollider>().isTrigger = false;    // first collider: the slab BuildableRoof switches
        Roof.GetComponent<BoxCollider>().center = new Vector3(0, 0.15f, 0);
        // The second box spans y = -3 to 0, which is exactly the 3-unit height of a Floor under a
        // roof snapped at the floor's y = 3. It is 0.2 narrower so it stays inside the floor's 4 x
        // 4 footprint.
        Build.Box(Roof, new Vector3(3.8f, 3, 3.8f), true).center = new Vector3(0, -1.5f, 0);    // the room under it
        Roof.GetComponent<Building>()._shouldCheckCollision = false;    // placed at a snap, over the floor
        Roof.AddComponent<BuildableRoof>();
        Roof.AddComponent<OnBuildingInteract>();
        Workshop = Buildable("Workshop_build", "workshop", new Vector3(3, 2, 3), 1, 0, (Iron, 4), (Stone, 4));
        // The workshop takes biomass as intake, uses the PRODUCE slot and makes Steel with time
        // 30. Its recipe list offers Steel and WaterBottle by inventory ID.
        Production(Workshop, "biomass", "PRODUCE", Steel, 30, Steel, WaterBottle);
        Planter = Buildable("Planter_build", "planter", new Vector3(2, 1, 1), 1, 0, (Biomass, 10), (Stone, 2));
        Planter.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, -0.8f);
        // The bed's trigger reaches ProducableBuilding.OnTriggerEnter through the rigidbody (it adopts
        // the plant); its name holds no "build", so the plant's TriggerEnterSelectObject keeps it shown.
        Planter.AddComponent<Rigidbody>().isKinematic = true;
        Build.Box(Build.Go("PlantBed", Planter), new Vector3(1.2f, 1.5f, 1.2f), true).center = new Vector3(0, 0.75f, 0.6f);
        // The planter has no fixed produce (null); its recipes are the two seeds, and it takes
        // WaterBottle as intake.
        ProducableBuilding planter = Production(Planter, "WaterBottle", "SEED", null, 60, SeedTomato, SeedHealherb);
        planter._plantSpawn = Build.Go("PlantSpawn", Planter).transform;
        // The offset z = 0.6 matches the PlantBed trigger's centre, so the plant spawns inside the
        // bed.
        planter._plantSpawn.localPosition = new Vector3(0, 0, 0.6f);
        Taskpanel = Buildable("Taskpanel_build", "taskpanel", new Vector3(2, 2, 0.5f), 1, 0, (Biomass, 20), (Iron, 1));
        Taskpanel.AddComponent<OnBuildingInteract>();
        // Cost 500 makes the shop locked and unpurchased, because Buildable sets both flags from
        // cost != 0.
        ItemShop = Buildable("ItemShop_build", "itemshop", new Vector3(2, 2, 2), 1, 500, (Iron, 3), (Stone, 3));
        ShopObject shop = ItemShop.AddComponent<ShopObject>();
        shop._crateSpawn = Build.Go("CrateSpawn", ItemShop).transform;
        shop._crateSpawn.localPosition = new Vector3(0, 0, 1.5f);
        // The crate is the Extras prefab built above, which is why Extras come before Buildable.
        shop._crate = ShopCrate;
        shop._effect = Build.Go("Effect", ItemShop);
        shop._effect.SetActive(false);
        shop._crateAppear = Build.Clip("crate_appear");
        ShipShop = Buildable("ShipShop_build", "shipshop", new Vector3(3, 2, 3), 1, 0, (Iron, 4), (Crystal, 1));
        Container(ShipShop, 6, false);
        ShipShop.AddComponent<ShipShopController>()._landingPlatformPrefab = ShipPlatform;
        Lantern = Buildable("Lantern_build", "lantern", new Vector3(0.5f, 2, 0.5f), 5, 2000, (Iron, 1), (Crystal, 1));
        // SetLayer recurses, so children such as minimap icons, snap points and the plant bed
        // share the layer too.
        foreach (GameObject b in new[] { Chest, Floor, Roof, Workshop, Planter, Taskpanel, ItemShop, ShipShop, Lantern }) SetLayer(b, LayerMask.NameToLayer(BuildableLayer));

        // Scene-only prefabs.
        Bolt = Build.Prefab("Bolt");
        Build.Renderer(Bolt, "mat_bolt");
        Bolt.AddComponent<SphereCollider>().radius = 0.2f;
        Bolt.GetComponent<SphereCollider>().isTrigger = true;
        // global:: is required because the static field Bolt hides the component type of the same
        // name inside this class.
        Bolt.AddComponent<global::Bolt>();
        Add(null, Bolt);
        // Enemy is built after Bolt because its RayGun takes Bolt as its bullet.
        Enemy = EnemyPrefab();
        Door = Build.Prefab("Door");
        Build.Renderer(Door, "mat_door");
        Build.Box(Door, new Vector3(2, 3, 1), true);
        Door.AddComponent<AudioSource>();
        Door.AddComponent<Animator>();
        Door.AddComponent<DoorOpen>()._openDoor = Build.Clip("door_open");
        Add(null, Door);
        MinimapIcon = Build.Prefab("MinimapIcon");
        MinimapIcon.AddComponent<SpriteRenderer>();
        Add(null, MinimapIcon);

        // ArmorBlue is the only armour with a buy price, so it is the only one offered in the
        // shop.
        ShopItems = new[] { Biomass, Iron, Stone, Crystal, Steel, WaterBottle, Tomato, Healherb, SeedTomato, SeedHealherb, ArmorBlue };
        QuestItems = new[] { Biomass, Iron, Stone, Steel, WaterBottle, Tomato };
        // This covers null-folder prefabs as well. It must run before registration so registered
        // prefabs are already normalised.
        foreach (GameObject p in All.Values) Serialized(p);
        foreach (var (folder, prefab) in registered) Host.RegisterPrefab(folder, prefab);
    }

    /// <summary>Places a copy as a level designer would: prefab name, under parent, its own ItemID for the saved harvest state.</summary>
    public static GameObject Place(GameObject prefab, Transform parent, Vector3 position, string itemID = null)
    {
        // The copy uses the prefab's own rotation. Resetting the name strips the "(Clone)" suffix
        // that Instantiate adds, so lookups by prefab name still match.
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, prefab.transform.rotation, parent);
        go.name = prefab.name;
        // An itemID can only be set on a prefab that carries an ItemID, as pickups built by Item
        // do.
        if (itemID != null) go.GetComponent<ItemID>().itemID = itemID;
        return go;
    }

    /// <summary>The material of an armour item (CharCreate.changeArmorTo, PlayerStats._materialNaked).</summary>
    public static Material ArmorMaterial(string armourName) => All[armourName].GetComponent<InventoryItem>()._material;

    static GameObject Add(string folder, GameObject p)
    {
        All[p.name] = p;
        if (folder != null) registered.Add((folder, p));
        return p;
    }

    static GameObject Item(string folder, string name, string en, int stack, int worth, int buy, string desc, string type = "")
    {
        GameObject p = Build.Prefab(name);
        InventoryItem i = p.AddComponent<InventoryItem>();
        // Icons are named after the ID, for example icon_Iron.
        i._inventroyUI = Build.Sprite("icon_" + name);
        i._inventoryItemID = name;
        i._itemMaxStack = stack;
        i._itemStack = 1;
        i._goldWorth = worth;
        i._goldBuy = buy;
        i._inventoryDescription = desc;
        i._typeOfItem = type;
        // An empty type gets no type icon. "FOOD", for example, gets icon_food.
        if (type != "") i._typeOfItemIcon = Build.Sprite("icon_" + type.ToLower());
        TranslationItem t = p.AddComponent<TranslationItem>();
        // WaterBottle, for example, gets the key "item.waterbottle.name" with the English value
        // "Water bottle".
        t.translationKey = "item." + name.ToLower() + ".name";
        t.translationValue = en;
        // Only PickUps get a world body and an ItemID. PlayerSkins armour exists only as an
        // inventory item.
        if (folder == "PickUps")
        {
            Pickable(p);
            p.AddComponent<ItemID>().itemID = name;
        }
        return Add(folder, p);
    }

    /// <summary>What the player's trigger selects and pickUpItem takes: renderer, trigger, saved state.</summary>
    static void Pickable(GameObject p)
    {
        // The material name follows the prefab, for example mat_Iron. The 1-high box is centred at
        // 0.5, so it spans y = 0 to 1 above the pivot.
        Build.Renderer(p, "mat_" + p.name);
        Build.Box(p, new Vector3(0.6f, 1, 0.6f), true).center = new Vector3(0, 0.5f, 0);
        p.AddComponent<TriggerEnterSelectObject>()._selectedMaterials = new[] { selected };
        p.AddComponent<SaveObjectHelper>();
    }

    static GameObject Resource(string name, string en, int stack, int worth, int buy, string desc)
    {
        GameObject p = Item("PickUps", name, en, stack, worth, buy, desc);
        MinimapItem m = p.AddComponent<MinimapItem>();
        m._minimapIcon = Build.Sprite("minimap_" + name);
        // The minimap icon is placed at height 3.
        m._yPosition = 3;
        m._iconScale = Vector3.one;
        return p;
    }

    /// <summary>A plant's produce: PlantProduce._produceID is the seed's ID, which Plant._produceID gets.</summary>
    static GameObject Produce(string name, string en, int stack, int worth, int buy, string desc, string type, string seedID)
    {
        GameObject p = Item("PickUps", name, en, stack, worth, buy, desc, type);
        PlantProduce produce = p.AddComponent<PlantProduce>();
        produce._produceID = seedID;
        produce.sprite = Build.Sprite("produce_" + name);
        return p;
    }

    /// <summary>A seed is planted by queueing it in a planter: its recipe is one of itself, its time the growing time.</summary>
    static GameObject Seed(string name, string en, int buy, GameObject plant, float time)
    {
        // A seed is worth one less than its price: the tomato seed costs 3 and is worth 2. Seeds
        // stack to 10.
        GameObject p = Item("PickUps", name, en, 10, buy - 1, buy, "Plant it in a planter.");
        p.GetComponent<InventoryItem>()._usableItem = plant;
        // A recipe of one copy of itself means queueing the seed consumes exactly one seed.
        Recipe(p, time, (p, 1));
        return p;
    }

    static void Recipe(GameObject item, float time, params (GameObject part, int count)[] parts)
    {
        InventoryItem i = item.GetComponent<InventoryItem>();
        i._timeTofinishItem = time;
        for (int k = 0; k < parts.Length; k++)
        {
            // The InventoryItem's two recipe arrays must already hold at least parts.Length
            // entries. Counts are stored as strings, for example "2".
            i._invItemsToCraft[k] = parts[k].part.name;
            i._invItemsCountToCraft[k] = parts[k].count.ToString();
        }
    }

    static GameObject Armor(string name, string en, int buy, int fire, int cold, int poison, int hp)
    {
        GameObject p = Item("PlayerSkins", name, en, 1, 50, buy, "Armour. Wear it in the armour slot.");
        // The material has exactly the item's name, which is how ArmorMaterial and the armour
        // lookups find it.
        p.GetComponent<InventoryItem>()._material = Build.Material(name);
        PlayerItemStats s = p.AddComponent<PlayerItemStats>();
        s._fireResistance = fire;
        s._coldResistance = cold;
        s._poisionResistance = poison;
        s._extraHP = hp;
        return p;
    }

    /// <summary>Plant stage heights are world heights (Plant.setPlantStage): planters stand on ground at y = 0.</summary>
    static GameObject PlantOf(string name, GameObject produce, int time)
    {
        GameObject p = Build.Prefab(name);
        Pickable(p);
        Plant plant = p.AddComponent<Plant>();
        plant._plantStageZeroPos = new Vector3(0, 0.1f, 0);
        plant._plantStageOnePos = new Vector3(0, 0.4f, 0);
        plant._timeToGrow = time;
        plant._produce = new[] { produce };
        // The fruit sprite sits 0.8 above the plant's pivot and is the plant's only produce
        // display.
        SpriteRenderer fruit = Build.Go<SpriteRenderer>("Fruit", p);
        fruit.transform.localPosition = new Vector3(0, 0.8f, 0);
        plant._uiProduceGO = new[] { fruit };
        plant._plantImage = Build.Sprite("plant_" + name);
        return Add("Plants", p);
    }

    /// <summary>A buildable: trigger body (overlaps block the preview), unlock data and build cost.</summary>
    static GameObject Buildable(string name, string key, Vector3 size, int level, int cost, params (GameObject res, int count)[] resources)
    {
        GameObject p = Build.Prefab(name);
        Build.Renderer(p, "mat_" + key);
        // Centring at half the height puts the body on the pivot: the 1-high chest spans y = 0 to
        // 1.
        Build.Box(p, size, true).center = new Vector3(0, size.y / 2, 0);
        p.AddComponent<SaveObjectHelper>();
        UnlockableItem u = p.AddComponent<UnlockableItem>();
        u._unlockedAtLevel = level;
        u._talentPointsCost = cost;
        // Cost zero means bought and unlocked from the start. The Lantern, at 2000 points and
        // level 5, starts locked.
        u._purchased = cost == 0;
        u._isLocked = cost != 0;
        Building b = p.AddComponent<Building>();
        // Keys follow the pattern "building.<key>.name", for example "building.chest.name".
        b.objectName = "building." + key + ".name";
        b._itemDesc = "building." + key + ".desc";
        // The two arrays are parallel and in parameter order: Chest gets [Biomass, Iron] and [10,
        // 2].
        b._resourcesForBuildingType = resources.Select(r => r.res).ToArray();
        b._resourcesForBuildingAmount = resources.Select(r => r.count).ToArray();
        b._cutGrassRadius = 2;
        b._buildableObjectIcon = Build.Sprite("icon_" + key);
        SpriteRenderer icon = Build.Go<SpriteRenderer>("MinimapIcon", p);
        icon.sprite = Build.Sprite("minimap_" + key);
        icon.transform.localPosition = new Vector3(0, 5, 0);
        b._minimapIcon = icon.gameObject;
        return Add("Buildable", p);
    }

    static GameObject Container(GameObject p, int slots, bool pouch, params string[] preset)
    {
        ItemContainer c = p.AddComponent<ItemContainer>();
        c.containerSlots = slots;
        c._isPouch = pouch;
        // With no preset arguments, params passes an empty array, not null.
        c._presetItemContainerItems = preset;
        return p;
    }

    /// <summary>A production building: energy tank (LiquidContainer, half full), floating produce icon, recipes.</summary>
    static ProducableBuilding Production(GameObject p, string intake, string produceSlot, GameObject produce, float time, params GameObject[] recipes)
    {
        ProducableBuilding b = p.AddComponent<ProducableBuilding>();
        b._intakeSlot = intake;
        b._intakeSlotImg = Build.Sprite("icon_" + intake);
        b._produceSlot = produceSlot;
        b._produce = produce;
        b._timeToFinishProduce = time;
        // Recipes are stored by prefab name, which is the inventory ID.
        b._toProduceInventoryIDs = recipes.Select(r => r.name).ToArray();
        GameObject tank = Build.Go("Liquid", p);
        tank.transform.localScale = new Vector3(1, 0.5f, 1);
        b._liquidContainer = tank.AddComponent<LiquidContainer>();
        b._produceFloatingIcon = Build.Go<SpriteRenderer>("ProduceIcon", p);
        b._produceFloatingIcon.transform.localPosition = new Vector3(0, 3, 0);
        b._produceFloatingIcon.gameObject.SetActive(false);
        // Building and ProducableBuilding point at the same icon object.
        p.GetComponent<Building>()._produceIcon = b._produceFloatingIcon.gameObject;
        b._effectsWhenProducing = Build.Go("Effects", p);
        b._effectsWhenProducing.SetActive(false);
        return b;
    }

    /// <summary>A snap point, hidden until a "Snap" piece is chosen (BuildController shows it).</summary>
    static void SnapPoint(GameObject building, string name, Vector3 at)
    {
        GameObject go = Build.Go(name, building);
        go.transform.localPosition = at;
        Build.Renderer(go, "mat_snap").enabled = false;
        Build.Box(go, new Vector3(1, 0.3f, 1), true).enabled = false;
        SnapCollider s = go.AddComponent<SnapCollider>();
        // The link goes to the owner's Building, which Buildable must have added before SnapPoint
        // is called.
        s._building = building.GetComponent<Building>();
        s.enabled = false;
    }

    static GameObject EnemyPrefab()
    {
        GameObject p = Build.Prefab("Enemy");
        Build.Renderer(p, "mat_enemy");
        // Unlike buildables and pickups, the enemy's box is solid rather than a trigger, spanning
        // y = 0 to 2.
        Build.Box(p, new Vector3(1, 2, 1)).center = new Vector3(0, 1, 0);
        p.AddComponent<Animator>();
        SelectableWorldObject s = p.AddComponent<SelectableWorldObject>();
        // The normal material is this renderer's own instance, while the selected material is the
        // shared one.
        s._normalMaterial = p.GetComponent<MeshRenderer>().material;
        s._selectedMaterial = selected;
        s._shouldFocus = true;
        s._shootingPoint = Build.Go("ShootingPoint", p).transform;
        s._shootingPoint.localPosition = new Vector3(0, 1.5f, 0);
        WanderingAI ai = p.AddComponent<WanderingAI>();
        GameObject gun = Build.Go("RayGun", p);
        gun.AddComponent<AudioSource>();
        RayGun r = gun.AddComponent<RayGun>();
        r.bullet = Bolt;
        r.shootPos = Build.Go("ShootPos", gun).transform;
        r.shootPos.localPosition = new Vector3(0, 1.5f, 0.7f);
        r._laserShoot = Build.Clip("laser_shoot");
        r._wanderingAI = ai;
        r._steamAndSound = Build.Go("Steam", gun);
        r._steamAndSound.SetActive(false);
        // The AI and the gun hold references to each other.
        ai._rayGun = r;
        return Add(null, p);
    }

    static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        // The recursion covers every descendant, however deep.
        foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
    }

    /// <summary>As the engine loads a serialized component: no null strings, arrays or lists in its fields.</summary>
    static void Serialized(GameObject prefab)
    {
        // Passing true includes inactive children, such as the disabled snap points and effect
        // objects.
        foreach (MonoBehaviour c in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skipped fields are those marked NonSerialized, readonly fields, and
                    // non-public fields without SerializeField.
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    // Null strings become "". A string[] becomes non-null with no null entries.
                    // Any other null array becomes empty, and a null List<T> becomes a new empty
                    // list.
                    if (ft == typeof(string) && v == null) f.SetValue(c, "");
                    else if (ft == typeof(string[])) f.SetValue(c, ((string[])v ?? new string[0]).Select(s => s ?? "").ToArray());
                    else if (ft.IsArray && v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null) f.SetValue(c, Activator.CreateInstance(ft));
                }
    }
}
