/*
 * Tests two level tools on a terrain built in code: ProceduralObjectPlacement, which scatters
 * prefabs under Enviroment, counts them and deletes them, and AssignSplatMap, which sets the
 * terrain's texture weights; then the frame recorder settings' platform and validity checks.
 * SlopedTerrain gives a known shape, flat ground and a slope, so the tests can tell where objects
 * and textures should fall. Scene and Splat each restart the game and load a one-off scene named
 * Level, built by a registered callback.
 */
using System.Linq;
using UnityEngine;
using UTJ.FrameCapturer.Recorders;
using Xunit;

/// <summary>J36 the level tools on a terrain, J37 the frame recorder's settings.</summary>
public class LevelToolsTests
{
    // A 200 x 200 terrain at (100, 5, -50): flat in its first half of columns, then a ramp to the top;
    // or, facing +z, sloping down to flat along its first half of rows.
    static Terrain SlopedTerrain(bool facingZ = false)
    {
        Terrain t = Build.Terrain();
        t.transform.position = new Vector3(100, 5, -50);
        float[,] h = new float[65, 65];
        // Heights run 0..1: with facingZ false, columns 0..32 are 0 and column 64 is (64 − 32) /
        // 32 = 1; with facingZ true, row 0 is 1 and rows 32 on are 0. SetHeights takes [row,
        // column], rows running along z.
        for (int y = 0; y < 65; y++) for (int x = 0; x < 65; x++) h[y, x] = facingZ ? Mathf.Max(32 - y, 0) / 32f : Mathf.Max(x - 32, 0) / 32f;
        t.terrainData.SetHeights(0, 0, h);
        return t;
    }

    static ProceduralObjectPlacement Scene()
    {
        // placer is set only when LoadScene runs the registered callback, so it is null until
        // then.
        ProceduralObjectPlacement placer = null;
        Play.Restart();
        Host.RegisterScene("Level", () =>
        {
            Build.Go("Enviroment");
            placer = SlopedTerrain().gameObject.AddComponent<ProceduralObjectPlacement>();
            placer._minimapIconGo = Prefabs.MinimapIcon;
        });
        Host.LoadScene("Level");
        return placer;
    }

    [Fact]
    public void PlacesTheCountsAskedOnTheTerrainInsideItsMargin()
    {
        ProceduralObjectPlacement placer = Scene();
        placer._numberOfTrees = 30;
        placer._trees = new[] { Prefabs.Biomass };
        placer._numberOfBushes = 20;
        placer._bushes = new[] { Prefabs.Iron };
        placer._numberEnemies = 2;
        placer._enemies = new[] { Prefabs.Stone };
        // Enemies use the Stone prefab here, so the three counts can be told apart by name.
        Host.Run(placer.placeObjects);

        Terrain terrain = placer.GetComponent<Terrain>();
        Assert.Equal(new[] { 30, 20, 2 }, new[] { "biomass", "Iron", "Stone" }.Select(n => placer._placedGameObjects.Count(g => g.name == n + "(Clone)")));
        foreach (GameObject go in placer._placedGameObjects)
        {
            Vector3 p = go.transform.position;
            Assert.Equal("Enviroment", go.transform.parent.name);
            // The terrain spans x 100..300 and z -50..150; objects stay at least 10 inside the low
            // edges and 11 inside the high ones.
            Assert.InRange(p.x, 110, 289);
            Assert.InRange(p.z, -40, 139);
            // SampleHeight is relative to the terrain, so its y of 5 is added; Iron sits 0.32
            // higher.
            Assert.Equal(terrain.SampleHeight(p) + 5 + (go.name.StartsWith("Iron") ? 0.32f : 0), p.y, 4);
            // Resources carry their minimap icon above them.
            Transform icon = go.transform.Cast<Transform>().Single(c => c.name == "MinimapIcon(Clone)");
            Assert.Same(go.GetComponent<MinimapItem>()._minimapIcon, icon.GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(p.y + 3, icon.position.y, 4);
        }
        // Flat ground lies at y 5, so some object above 6 shows the ramp was used.
        Assert.Contains(placer._placedGameObjects, g => g.transform.position.y > 6);

        Host.Logs.Clear();
        Host.Run(placer.countSame);
        // countSame logs the total, 30 + 20 + 2 = 52, then each placed object's itemID in order.
        Assert.Equal(new[] { "52" }.Concat(placer._placedGameObjects.Select(g => g.GetComponent<ItemID>().itemID)), Host.Logs);

        GameObject[] placed = placer._placedGameObjects.ToArray();
        Host.Run(placer.deletePlacedObjects);
        Assert.All(placed, g => Assert.True(g == null));
        // Deleting leaves Enviroment with no children.
        Assert.Empty(GameObject.Find("Enviroment").transform.Cast<Transform>());
        Play.NoErrors();
    }

    [Fact]
    public void AnOverallCountPlacesOnlyTheAllOfObjects()
    {
        ProceduralObjectPlacement placer = Scene();
        placer._numberOfObjects = 5;
        placer._objectsToPlace = new[] { Prefabs.Stone, Prefabs.Crystal };
        placer._numberOfTrees = 3;
        placer._trees = new[] { Prefabs.Biomass };
        Host.Run(placer.placeObjects);
        // With _numberOfObjects set, 5 objects from _objectsToPlace are placed and the trees are
        // not.
        Assert.Equal(5, placer._placedGameObjects.Count);
        Assert.All(placer._placedGameObjects, g => Assert.Contains(g.name, new[] { "Stone(Clone)", "Crystal(Clone)" }));
        Play.NoErrors();
    }

    [Fact]
    public void SplatMapWeightsAddUpToOneAndFlatGroundGetsTheFlatTexture()
    {
        float[,,] map = Splat(false);
        int h = map.GetLength(0), w = map.GetLength(1);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                // Each cell's four layer weights sum to 1, to 4 places.
                Assert.Equal(1f, Enumerable.Range(0, 4).Sum(l => map[y, x, l]), 4);
                // Columns 0..6 lie on the flat half, 9.. on the ramp.
                if (x < 7) Assert.True(map[y, x, 2] > 0.3f, x + "," + y);
                if (x >= 9) Assert.Equal(0f, map[y, x, 2]);
            }
        // The low-ground texture fades as the ramp rises; the one facing +z grows with height but stays a blend.
        Assert.True(map[0, w - 1, 1] < map[0, 9, 1] / 2);
        float[,,] facingZ = Splat(true);
        // A quarter of the way up the rows, on the slope of the +z-facing terrain, layer 3 lies
        // between 0.1 and 0.5.
        Assert.InRange(facingZ[h / 4, 0, 3], 0.1f, 0.5f);
        Play.NoErrors();
    }

    static float[,,] Splat(bool facingZ)
    {
        Play.Restart();
        Host.RegisterScene("Level", () => SlopedTerrain(facingZ).gameObject.AddComponent<AssignSplatMap>());
        Host.LoadScene("Level");
        TerrainData data = Play.Find<Terrain>().terrainData;
        // GetAlphamaps returns [row, column, layer].
        return data.GetAlphamaps(0, 0, data.alphamapWidth, data.alphamapHeight);
    }

    /// <summary>
    /// An empty subclass of the recorder settings, for CreateInstance to create.
    /// </summary>
    class Settings : BaseFCRecorderSettings { }

    [Fact]
    public void RecorderSettingsNeedADesktopAPathAndAPattern()
    {
        Settings s = ScriptableObject.CreateInstance<Settings>();
        // Application.platform is changed below and put back in finally, so a failing assertion
        // still restores it for other tests.
        RuntimePlatform before = Application.platform;
        try
        {
            foreach (RuntimePlatform p in new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.OSXEditor, RuntimePlatform.LinuxEditor,
                RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer, RuntimePlatform.LinuxPlayer })
            {
                Application.platform = p;
                Assert.True(s.isPlatformSupported, p.ToString());
            }
            foreach (RuntimePlatform p in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer, RuntimePlatform.WebGLPlayer })
            {
                Application.platform = p;
                Assert.False(s.isPlatformSupported, p.ToString());
            }
        }
        finally { Application.platform = before; }

        // With neither a path nor a pattern the settings are invalid; each alone is not enough,
        // and clearing the path again makes them invalid.
        Assert.False(s.isValid);
        s.m_DestinationPath.leaf = "/tmp/frames";
        Assert.False(s.isValid);
        s.m_BaseFileName.pattern = "frame_<0000>";
        Assert.True(s.isValid);
        s.m_DestinationPath.leaf = "";
        Assert.False(s.isValid);
    }
}
