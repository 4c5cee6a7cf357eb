// Stand-in for the Unity engine (UnityEngine): colliders, ray casts and sphere overlaps, rigid bodies and the terrain.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }

// An axis-aligned box at the object's position plus center; rotation is ignored.
public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    internal Vector3 min => transform.position + center - Abs(size) * 0.5f;
    internal Vector3 max => transform.position + center + Abs(size) * 0.5f;
    internal Vector3 Closest(Vector3 p) => new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
    static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
}

// The surface of the Terrain on the same object.
public class TerrainCollider : Collider
{
    internal Terrain terrain => GetComponent<Terrain>() is Terrain t && t.terrainData != null ? t : null;
}

// Never hit by rays; the host sets isGrounded.
public class CharacterController : Collider { public bool isGrounded { get; set; } }

public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }

    // Adds to the velocity along the body's facing (mass 1).
    public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
        velocity += transform.rotation * force * (mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1f);
}

public struct RaycastHit
{
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider { get; internal set; }
    public Transform transform => collider ? collider.transform : null;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity);
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out RaycastHit hit, maxDistance);

    // The nearest enabled box or terrain collider of an active object along the ray.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = new RaycastHit();
        Vector3 d = direction.normalized, normal = Vector3.up;
        float dist;
        foreach (Collider c in d.sqrMagnitude > 0 ? Colliders() : new List<Collider>())
        {
            if (c is BoxCollider box)
            {
                // A ray starting inside (or on) the box does not hit it.
                if (!Slab(origin, d, box.min, box.max, out dist, out float t1, out int axis) || dist <= 0 || dist > maxDistance) continue;
                normal = axis == 0 ? new Vector3(-Math.Sign(d.x), 0, 0) : axis == 1 ? new Vector3(0, -Math.Sign(d.y), 0) : new Vector3(0, 0, -Math.Sign(d.z));
            }
            else if (!(c is TerrainCollider tc && tc.terrain && RayTerrain(tc.terrain, origin, d, maxDistance, out dist, out normal)))
                continue;
            if (!hitInfo.collider || dist < hitInfo.distance)
                hitInfo = new RaycastHit { point = origin + d * dist, normal = normal, distance = dist, collider = c };
        }
        return hitInfo.collider;
    }

    // Boxes whose closest point is within radius; the terrain if its surface under the centre is.
    public static Collider[] OverlapSphere(Vector3 position, float radius)
    {
        return Colliders().FindAll(c => c is BoxCollider box
            ? (box.Closest(position) - position).sqrMagnitude <= radius * radius
            : c is TerrainCollider tc && tc.terrain && tc.terrain.Covers(position) && Math.Abs(tc.terrain.Above(position)) <= radius).ToArray();
    }

    static List<Collider> Colliders()
    {
        List<Collider> list = new List<Collider>();
        foreach (GameObject go in Engine.Objects)
            if (go.activeInHierarchy) list.AddRange(Array.FindAll(go.GetComponents<Collider>(), c => c.enabled && !(c is CharacterController)));
        return list;
    }

    // Marches over the terrain's box until the ray goes below the surface, then bisects.
    static bool RayTerrain(Terrain terrain, Vector3 o, Vector3 d, float maxDistance, out float dist, out Vector3 normal)
    {
        dist = 0;
        normal = Vector3.up;
        TerrainData data = terrain.terrainData;
        Vector3 p0 = terrain.transform.position;
        if (!Slab(o, d, p0 - Vector3.up, p0 + data.size + Vector3.up, out float a, out float b, out int axis)) return false;
        b = Math.Min(b, maxDistance);
        float step = Math.Max(0.05f, Math.Min(data.size.x, data.size.z) / Math.Max(1, data.heightmapResolution - 1) / 2);
        for (float prev = a = Math.Max(a, 0f), t = Math.Min(a + step, b); a <= b; prev = t, t = Math.Min(t + step, b))
        {
            if (terrain.Above(o + d * prev) >= 0 && terrain.Above(o + d * t) < 0)
            {
                for (int i = 0; i < 30; i++)
                    if (terrain.Above(o + d * ((prev + t) / 2)) >= 0) prev = (prev + t) / 2;
                    else t = (prev + t) / 2;
                dist = (prev + t) / 2;
                normal = terrain.Normal(o + d * dist);
                return true;
            }
            if (t >= b) break;
        }
        return false;
    }

    static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    // Where the ray is inside the box, [t0, t1], and the axis it enters through.
    static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t0, out float t1, out int axis)
    {
        t0 = float.NegativeInfinity;
        t1 = float.PositiveInfinity;
        axis = 0;
        for (int i = 0; i < 3; i++)
        {
            float oi = Get(o, i), di = Get(d, i), ta = (Get(min, i) - oi) / di, tb = (Get(max, i) - oi) / di;
            if (Math.Abs(di) < 1e-9f)
            {
                if (oi < Get(min, i) || oi > Get(max, i)) return false;
                continue;
            }
            if (Math.Min(ta, tb) > t0)
            {
                t0 = Math.Min(ta, tb);
                axis = i;
            }
            t1 = Math.Min(t1, Math.Max(ta, tb));
        }
        return t0 <= t1 && t1 >= 0;
    }
}

public class Terrain : Behaviour
{
    public TerrainData terrainData { get; set; }
    public float heightmapPixelError { get; set; } = 5f;
    public float basemapDistance { get; set; } = 1000f;

    // The last enabled terrain on an active object.
    public static Terrain activeTerrain => Engine.Objects.FindLast(go => go.activeInHierarchy && go.GetComponent<Terrain>() is Terrain t && t.enabled)?.GetComponent<Terrain>();

    // Bilinear from the heights, relative to the terrain's position.
    public float SampleHeight(Vector3 worldPosition)
    {
        if (terrainData == null) return 0f;
        Vector3 p0 = transform.position, size = terrainData.size;
        float[,] h = terrainData.heights;
        int n = h.GetLength(0) - 1;
        if (n < 1) return h[0, 0] * size.y;
        float u = Mathf.Clamp01((worldPosition.x - p0.x) / size.x) * n, v = Mathf.Clamp01((worldPosition.z - p0.z) / size.z) * n;
        int x = Math.Min((int)u, n - 1), z = Math.Min((int)v, n - 1);
        float near = h[z, x] + (h[z, x + 1] - h[z, x]) * (u - x), far = h[z + 1, x] + (h[z + 1, x + 1] - h[z + 1, x]) * (u - x);
        return (near + (far - near) * (v - z)) * size.y;
    }

    internal bool Covers(Vector3 p) => p.x >= transform.position.x && p.x <= transform.position.x + terrainData.size.x
        && p.z >= transform.position.z && p.z <= transform.position.z + terrainData.size.z;

    // Height of the point over the surface (positive outside the terrain).
    internal float Above(Vector3 p) => Covers(p) ? p.y - transform.position.y - SampleHeight(p) : 1f;

    // From the height gradient.
    internal Vector3 Normal(Vector3 p)
    {
        float cells = Math.Max(1, terrainData.heightmapResolution - 1);
        Vector3 dx = new Vector3(terrainData.size.x / cells, 0, 0), dz = new Vector3(0, 0, terrainData.size.z / cells);
        return new Vector3((SampleHeight(p - dx) - SampleHeight(p + dx)) / (2 * dx.x), 1, (SampleHeight(p - dz) - SampleHeight(p + dz)) / (2 * dz.z)).normalized;
    }
}

// Heights normalized 0..1 and indexed [z, x]; alphamaps [z, x, layer], like Unity.
public class TerrainData : Object
{
    int alphaRes = 512;
    internal float[,] heights = new float[33, 33];
    float[,,] alphamaps;

    public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
    public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];
    /// <summary>
    /// Any size of at least 1 is taken here; Unity rounds the resolution to a power of two plus one
    /// within its allowed range.
    /// </summary>
    public int heightmapResolution { get => heights.GetLength(0); set => heights = new float[Math.Max(1, value), Math.Max(1, value)]; }
    public int alphamapResolution { get => alphaRes; set => (alphaRes, alphamaps) = (Math.Max(1, value), null); }
    public int alphamapWidth => alphaRes;
    public int alphamapHeight => alphaRes;

    public void SetHeights(int xBase, int yBase, float[,] values)
    {
        // Values that fall past the heightmap's edge are dropped here; Unity throws when the block
        // does not fit.
        for (int z = 0; z < values.GetLength(0) && z + yBase < heights.GetLength(0); z++)
            for (int x = 0; x < values.GetLength(1) && x + xBase < heights.GetLength(1); x++)
                heights[z + yBase, x + xBase] = values[z, x];
    }

    public void SetAlphamaps(int x, int y, float[,,] map)
    {
        if (alphamaps == null || alphamaps.GetLength(2) != map.GetLength(2)) alphamaps = new float[alphaRes, alphaRes, map.GetLength(2)];
        for (int z = 0; z < map.GetLength(0) && z + y < alphaRes; z++)
            for (int xi = 0; xi < map.GetLength(1) && xi + x < alphaRes; xi++)
                for (int l = 0; l < map.GetLength(2); l++)
                    alphamaps[z + y, xi + x, l] = map[z, xi, l];
    }

    // [height, width, layers]; cells outside the map repeat its edge.
    public float[,,] GetAlphamaps(int x, int y, int width, int height)
    {
        float[,,] result = new float[height, width, alphamaps != null ? alphamaps.GetLength(2) : Math.Max(1, splatPrototypes.Length)];
        for (int z = 0; z < height && alphamaps != null; z++)
            for (int xi = 0; xi < width; xi++)
                for (int l = 0; l < result.GetLength(2); l++)
                    result[z, xi, l] = alphamaps[Math.Clamp(z + y, 0, alphaRes - 1), Math.Clamp(xi + x, 0, alphaRes - 1), l];
        return result;
    }
}

public class SplatPrototype { public Texture2D texture; }
