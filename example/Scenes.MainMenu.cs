// The MainMenu and permission scenes (engine assets not held here), built from the game's own
// components with blank placeholder art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static Transform MenuAnchor(string name, float x, float y, float z)
    {
        // Only the position is set. The controller is handed the transform itself.
        Transform t = Build.Go(name).transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    // A text showing its translation key until translated.
    static Text MenuText(string name, GameObject parent, string key) => Build.Text(name, parent, key, key);

    static Button MenuButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick, string key)
    {
        // Unlike a label passed to Build.Button, this child Text carries a translation key.
        Button b = Build.Button(name, parent, onClick);
        MenuText("Text", b.gameObject, key);
        return b;
    }

    public static void MainMenu()
    {
        // First in the scene, so its Awake makes Game.current before TranslationManager.Awake reads it.
        WorldMapController map = Build.Go<WorldMapController>("_WorldMapController");
        map.speed = 3;
        Build.Go<TranslationManager>("_TranslationManager");
        GameObject helper = Build.Go("_UIHelper");
        helper.AddComponent<AudioSource>();
        // The helper's click sound is played through the AudioSource added on the same object.
        helper.AddComponent<UIHelper>()._buttonSound = Build.Clip("click");

        Build.MainCamera().transform.position = new Vector3(0, 0, -10);
        // The anchors sit at fixed offsets from the menu view: settings 20 to the right, the world
        // map 50 up, and the second planet 40 further right.
        map.mainMenuCamPos = MenuAnchor("MainMenuCamPos", 0, 0, 0);
        map.settingsCamPos = MenuAnchor("SettingsCamPos", 20, 0, 0);
        map.worldMapCamPos = MenuAnchor("WorldMapCamPos", 0, 50, 0);
        map.worldMapCamPosPlanetTwo = MenuAnchor("WorldMapCamPosPlanetTwo", 40, 50, 0);
        map.worldMapCharSelect = MenuAnchor("CharSelectCamPos", -20, 0, 0);
        map.loadingCam = MenuAnchor("LoadingCamPos", 0, -20, 0);

        GameObject canvas = Build.Ui("Canvas", null);
        Build.Notifications(canvas);
        GameObject dialog = Build.DialogPrefab();
        // DialogPrefab gives its texts no keys, so the delete-saves question is added here, on
        // this scene's copy only.
        dialog.GetComponent<DialogController>()._desc.gameObject.AddComponent<TranslationItem>().translationKey = "delete.saves.question";
        map._dialogPrefab = dialog;

        // Intro: three texts and the continue button, shown by loadIntro.
        GameObject intro = Build.Ui("Intro", canvas);
        map._text1 = MenuText("Text1", intro, "intro.text.one.label").gameObject;
        map._text2 = MenuText("Text2", intro, "intro.text.two.label").gameObject;
        map._text3 = MenuText("Text3", intro, "intro.text.three.label").gameObject;
        map._continueButton = MenuButton("Continue", intro, map.introViewd, "continue.name.label").gameObject;
        // All four start inactive.
        foreach (GameObject g in new[] { map._text1, map._text2, map._text3, map._continueButton }) g.SetActive(false);

        map._langSelect = Build.Panel("LangSelect", canvas);
        // English is the only language button. It passes "en" to selectLang.
        Build.Button("en", map._langSelect, () => map.selectLang("en"), "English");

        GameObject menu = Build.Ui("Menu", canvas);
        MenuButton("Play", menu, map.play, "play.name.label");
        MenuButton("Settings", menu, map.toSettings, "settings.name.label");
        // Share lives on the menu object, and the three buttons below call its methods directly.
        Share share = menu.AddComponent<Share>();
        Build.Button("Facebook", menu, share.shareFacebook);
        Build.Button("Twitter", menu, share.shareTwitter);
        Build.Button("Rate", menu, share.rateUS);

        GameObject settingsUi = Build.Ui("SettingsUI", canvas);
        Settings settings = settingsUi.AddComponent<Settings>();
        MenuText("Quality", settingsUi, "quality.name.label");
        // The same array is assigned to both Settings and the map, with one button per quality
        // level. Each click calls the map's setQuality first, then the Settings one.
        settings.exButtons = map.exButtons = new ExtendedButton[QualitySettings.names.Length];
        for (int i = 0; i < QualitySettings.names.Length; i++)
            settings.exButtons[i] = Build.ExtendedButton(QualitySettings.names[i], settingsUi, QualitySettings.names[i], e => { map.setQuality(e); settings.setQuality(e); });
        MenuText("Resolution", settingsUi, "resolution.name.label");
        string[] sizes = { "1280 x 720", "1920 x 1080", "854 x 480", "800 x 480", "960 x 540", "1024 x 600", "1280 x 800",
            "1480 x 720", "1768 x 992", "1680 x 1050", "1600 x 1024", "1600 x 900", "2220 x 1080" };
        settings.exButtonsReso = new ExtendedButton[sizes.Length];
        for (int i = 0; i < sizes.Length; i++)
        {
            // Copying i gives each closure its own index. A for-loop variable is shared, so
            // capturing i would pass sizes.Length to every button.
            int index = i;
            settings.exButtonsReso[i] = Build.ExtendedButton("Res" + i, settingsUi, sizes[i], e => settings.setResolution(index));
        }
        MenuButton("Language", settingsUi, map.changeLaunguage, "language.name.label");
        MenuButton("DeleteSaves", settingsUi, map.deleteSaves, "delete.saves.label");
        MenuButton("Back", settingsUi, map.toMenu, "back.name.label");

        GameObject worldMap = Build.Ui("WorldMap", canvas);
        MenuText("Title", worldMap, "world.map.label");
        Build.Button("Planet_Home", worldMap, () => map.loadLevel("Home"));
        Build.Button("Planet_Two", worldMap, map.moveToPlanettTwo);
        Build.Button("Tutorial", worldMap, () => map.loadLevel("Tutorial"), "Tutorial");
        MenuButton("Back", worldMap, map.toMenu, "back.name.label");

        // Character select: the name field (read by both CharCreate and loadFirstLevel) and armours.
        GameObject charSelect = Build.Ui("CharSelect", canvas);
        GameObject character = Build.Go("Character");
        CharCreate create = charSelect.AddComponent<CharCreate>();
        create.charArmor = Build.Go("Armor", character);
        create.charHeadArmor = Build.Go("HeadArmor", character);
        Build.Renderer(create.charArmor, "armor_default");
        Build.Renderer(create.charHeadArmor, "armor_default");
        MenuText("NameLabel", charSelect, "character.name.label");
        // One InputField is shared by CharCreate and the map, so both read the same typed name.
        create._inputF = map._name = Build.Input("Name", charSelect);
        foreach (string armour in new[] { "armor_blue", "armor_red" })
        {
            // Each loop pass makes its own material, and the lambda captures that pass's mat.
            Material mat = Build.Material(armour);
            Build.Button(armour, charSelect, () => create.changeArmorTo(mat));
        }
        // Creating a character always loads "Home".
        MenuButton("Create", charSelect, () => map.loadFirstLevel("Home"), "create.character.label");

        map.slider = Build.Slider("LoadingSlider", canvas);
        // The loading slider stays hidden until loading starts.
        map.slider.gameObject.SetActive(false);
    }

    // The first scene: asks for storage permission, then goes on to MainMenu.
    public static void Permission()
    {
        Build.MainCamera();
        // The permission scene needs only a camera and this object with its dialog.
        Build.Go<InitPermissionTestScene>("_InitPermission")._dialogUIGO = Build.DialogPrefab();
    }
}
