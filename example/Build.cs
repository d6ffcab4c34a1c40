// Builders for the engine assets this repository does not hold: scene objects and prefabs made in
// code from the game's own components, with blank placeholder art (a Sprite, Material or
// AudioClip with just a name).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Creates scene objects and UI hierarchies in code. Each helper makes a GameObject, optionally
/// parents it, adds one component, fills a few fields and returns the component so callers can keep
/// setting it up. Every UI helper goes through Ui, which gives the element a RectTransform before
/// any UI component is added. Button, Input and ExtendedButton each call Text to build their child
/// label. DialogPrefab, Notifications, MainCamera and Terrain assemble complete objects whose
/// fields other scripts read at runtime.
/// </summary>
public static class Build
{
    public static GameObject Go(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps its local position, rotation and scale
        // relative to the parent instead of keeping its world placement. A null parent leaves the
        // object at the scene root.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Go<T>(string name, GameObject parent = null) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>
    /// Prefab creation is left to Host. Prefabs uses the object it returns for registration and
    /// Place.
    /// </summary>
    public static GameObject Prefab(string name) => Host.CreatePrefab(name);

    public static GameObject Ui(string name, GameObject parent)
    {
        // Passing typeof(RectTransform) to the constructor gives the object a RectTransform from
        // the start. UI components such as Image and Text need one.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        // Passing active false keeps the panel hidden until its controller turns it on, as with
        // the notification panel.
        go.SetActive(active);
        return go;
    }

    public static Text Text(string name, GameObject parent, string text = "", string translationKey = null)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        // Only texts given a key get a TranslationItem. With a null key the text stays exactly as
        // passed.
        if (translationKey != null) t.gameObject.AddComponent<TranslationItem>().translationKey = translationKey;
        return t;
    }

    public static Image Image(string name, GameObject parent, Sprite sprite = null)
    {
        Image i = Ui(name, parent).AddComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick = null, string label = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // The label is a child object named "Text". Without a label the button has only its Image.
        if (label != null) Text("Text", go, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Slider Slider(string name, GameObject parent, float max = 100)
    {
        Slider s = Ui(name, parent).AddComponent<Slider>();
        s.maxValue = max;
        return s;
    }

    public static InputField Input(string name, GameObject parent)
    {
        GameObject go = Ui(name, parent);
        InputField f = go.AddComponent<InputField>();
        // The InputField displays typed input through this child Text, so it must be wired before
        // use.
        f.textComponent = Text("Text", go);
        return f;
    }

    /// <summary>
    /// Every call returns a new object, so two calls with the same name give two distinct assets.
    /// </summary>
    public static Sprite Sprite(string name) => new Sprite { name = name };
    public static Material Material(string name) => new Material(name);
    public static AudioClip Clip(string name) => new AudioClip { name = name };

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    public static MeshRenderer Renderer(GameObject go, string material)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        // Assigning material gives this renderer its own instance, built from the given name.
        r.material = Material(material);
        return r;
    }

    /// <summary>The dialog prefab: title, text, yes and no buttons.</summary>
    public static GameObject DialogPrefab()
    {
        GameObject p = Prefab("Dialog");
        // The root gets its RectTransform here because Prefab does not go through Ui.
        p.AddComponent<RectTransform>();
        DialogController d = p.AddComponent<DialogController>();
        d._title = Text("Title", p);
        d._desc = Text("Desc", p);
        // Both buttons are built with a null onClick, labelled with their own word.
        d._yesButton = Button("Yes", p, null, "Yes");
        d._noButton = Button("No", p, null, "No");
        return p;
    }

    /// <summary>The notification panel every scene shows refusals in.</summary>
    public static NotificationController Notifications(GameObject canvas)
    {
        GameObject go = Ui("Notifications", canvas);
        NotificationController n = go.AddComponent<NotificationController>();
        // The text is a child of the inactive panel, so it is hidden and shown together with the
        // panel.
        n._notificationPanel = Panel("Panel", go, false);
        n._notificationText = Text("Text", n._notificationPanel);
        return n;
    }

    public static Camera MainCamera(string name = "Main Camera")
    {
        GameObject cam = Go(name);
        // Camera.main finds the camera by the MainCamera tag. The AudioListener makes this object
        // the point audio is heard from.
        cam.tag = "MainCamera";
        cam.AddComponent<AudioListener>();
        return cam.AddComponent<Camera>();
    }

    public static ExtendedButton ExtendedButton(string name, GameObject parent, string param, UnityAction<ExtendedButton> onClick)
    {
        // param is both the visible label and paramOne, so the handler gets a button carrying the
        // value it shows.
        Button b = Button(name, parent, null, param);
        ExtendedButton e = b.gameObject.AddComponent<ExtendedButton>();
        e.paramOne = param;
        e.normalTextColor = Color.white;
        e.clickedTextColor = Color.red;
        // The closure captures e, so the handler receives this ExtendedButton when the plain
        // Button is clicked.
        b.onClick.AddListener(() => onClick(e));
        return e;
    }

    /// <summary>Terrain with a flat height grid at the given height (0..1 of size.y), grass on every detail cell.</summary>
    public static Terrain Terrain(float size = 200, float height = 0)
    {
        GameObject go = Go("Terrain");
        var data = new TerrainData { size = new Vector3(size, 50, size) };
        // The resolution 65 (2^6 + 1) matches the 65 x 65 array below. Because size.y is 50, a
        // height of 0.5 puts the whole ground at 25 world units.
        data.heightmapResolution = 65;
        float[,] h = new float[65, 65];
        for (int y = 0; y < 65; y++) for (int x = 0; x < 65; x++) h[y, x] = height;
        data.SetHeights(0, 0, h);
        // A single default detail prototype makes layer 0, which the grass array fills.
        data.detailPrototypes = new[] { new DetailPrototype() };
        // This sets a 64 x 64 detail grid with 8 cells per patch, matching the 64 x 64 grass
        // array. A value of 1 in a cell is its detail density.
        data.SetDetailResolution(64, 8);
        int[,] grass = new int[64, 64];
        for (int y = 0; y < 64; y++) for (int x = 0; x < 64; x++) grass[y, x] = 1;
        data.SetDetailLayer(0, 0, 0, grass);
        Terrain t = go.AddComponent<Terrain>();
        t.terrainData = data;
        // The collider shares the same TerrainData, so physics uses the same flat heights the
        // renderer shows.
        go.AddComponent<TerrainCollider>().terrainData = data;
        return t;
    }
}
