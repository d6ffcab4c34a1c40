// Stand-in for the engine's terrain: a height grid (0..1 samples scaled by size.y) with heights,
// normals and steepness computed from the grid, alphamaps (texture weights) and detail (grass) layers.
using System;
using System.Linq;

namespace UnityEngine
{
    public class DetailPrototype { public Texture2D prototypeTexture; public GameObject prototype; }
    public class TerrainLayer : Object { public Texture2D diffuseTexture; }

    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        float[,,] alphamaps = new float[16, 16, 4];
        int[][,] details = new int[0][,];
        public Vector3 size = new Vector3(100, 30, 100);
        public DetailPrototype[] detailPrototypes = new DetailPrototype[0];
        public TerrainLayer[] terrainLayers = new TerrainLayer[0];

        public int heightmapResolution
        {
            get => heights.GetLength(0);
            // Any value makes a square grid of exactly that size, where Unity rounds the
            // resolution to a power of two plus one.
            set => heights = new float[value, value];
        }
        public int heightmapWidth => heights.GetLength(1);
        public int heightmapHeight => heights.GetLength(0);
        public int alphamapWidth => alphamaps.GetLength(0);
        public int alphamapHeight => alphamaps.GetLength(1);
        public int alphamapLayers => alphamaps.GetLength(2);
        public int detailWidth { get; private set; }
        public int detailHeight { get; private set; }
        public void SetDetailResolution(int resolution, int resolutionPerPatch)
        {
            detailWidth = detailHeight = resolution;
            // resolutionPerPatch is ignored here, while Unity uses it as the size of each detail
            // patch.
            details = detailPrototypes.Select(_ => new int[resolution, resolution]).ToArray();
        }

        // heights[y, x] as the engine orders them.
        public void SetHeights(int x, int y, float[,] values)
        {
            for (int j = 0; j < values.GetLength(0); j++) for (int i = 0; i < values.GetLength(1); i++) heights[y + j, x + i] = values[j, i];
        }
        public float GetHeight(int x, int y)
        {
            x = Mathf.Clamp(x, 0, heightmapWidth - 1);
            y = Mathf.Clamp(y, 0, heightmapHeight - 1);
            return heights[y, x] * size.y;
        }
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (heightmapWidth - 1), fy = Mathf.Clamp01(y) * (heightmapHeight - 1);
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, heightmapWidth - 1), y1 = Math.Min(y0 + 1, heightmapHeight - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.Lerp(heights[y0, x0], heights[y0, x1], tx), b = Mathf.Lerp(heights[y1, x0], heights[y1, x1], tx);
            return Mathf.Lerp(a, b, ty) * size.y;
        }
        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            float dx = 1f / (heightmapWidth - 1), dy = 1f / (heightmapHeight - 1);
            float hl = GetInterpolatedHeight(x - dx, y), hr = GetInterpolatedHeight(x + dx, y);
            float hd = GetInterpolatedHeight(x, y - dy), hu = GetInterpolatedHeight(x, y + dy);
            float sx = 2 * dx * size.x, sz = 2 * dy * size.z;
            return new Vector3(-(hr - hl) / sx, 1f, -(hu - hd) / sz).normalized;
        }
        public float GetSteepness(float x, float y) => Vector3.Angle(GetInterpolatedNormal(x, y), Vector3.up);

        public float[,,] GetAlphamaps(int x, int y, int w, int h)
        {
            var r = new float[h, w, alphamapLayers];
            for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) for (int l = 0; l < alphamapLayers; l++) r[j, i, l] = alphamaps[y + j, x + i, l];
            return r;
        }
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < Math.Min(alphamapLayers, map.GetLength(2)); l++) alphamaps[y + j, x + i, l] = map[j, i, l];
        }

        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            var r = new int[height, width];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) r[j, i] = details[layer][yBase + j, xBase + i];
            return r;
        }
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] values)
        {
            for (int j = 0; j < values.GetLength(0); j++) for (int i = 0; i < values.GetLength(1); i++) details[layer][yBase + j, xBase + i] = values[j, i];
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public static Terrain activeTerrain => Object.FindObjectOfType<Terrain>();
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return terrainData.GetInterpolatedHeight(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }
    }
}
