using UnityEngine;

/// <summary>
/// Clears terrain grass (all detail layers) around a point.
/// </summary>
public static class RemoveGrass
{
    /// <summary>
    /// A null terrain means the active terrain; without one nothing happens.
    /// </summary>
    public static void CutGrass(Terrain terrain, Vector3 position, float radius)
    {
        if (terrain == null)
        {
            terrain = Terrain.activeTerrain;
        }
        if (terrain == null)
        {
            return;
        }
        TerrainData data = terrain.terrainData;
        Vector3 local = position - terrain.transform.position;
        float cellX = data.size.x / data.detailWidth;
        float cellZ = data.size.z / data.detailHeight;
        int x0 = Mathf.Clamp(Mathf.FloorToInt((local.x - radius) / cellX), 0, data.detailWidth - 1);
        int x1 = Mathf.Clamp(Mathf.FloorToInt((local.x + radius) / cellX), 0, data.detailWidth - 1);
        int z0 = Mathf.Clamp(Mathf.FloorToInt((local.z - radius) / cellZ), 0, data.detailHeight - 1);
        int z1 = Mathf.Clamp(Mathf.FloorToInt((local.z + radius) / cellZ), 0, data.detailHeight - 1);
        for (int layer = 0; layer < data.detailPrototypes.Length; layer++)
        {
            // The map is indexed [z, x]; only cells whose centre lies within the radius are cleared.
            int[,] map = data.GetDetailLayer(x0, z0, x1 - x0 + 1, z1 - z0 + 1, layer);
            for (int z = 0; z <= z1 - z0; z++)
            {
                for (int x = 0; x <= x1 - x0; x++)
                {
                    float dx = (x0 + x + 0.5f) * cellX - local.x;
                    float dz = (z0 + z + 0.5f) * cellZ - local.z;
                    if (dx * dx + dz * dz <= radius * radius)
                    {
                        map[z, x] = 0;
                    }
                }
            }
            data.SetDetailLayer(x0, z0, layer, map);
        }
    }
}
