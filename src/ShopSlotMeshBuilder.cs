/*
 * Builds four meshes per rarity for shop slots and hands them out by rarity. They are a square
 * background, a cover of thin spokes, and a pie wedge, filled in black at 0.6 alpha for locked
 * parts or in the rarity color for unlocked ones. The static constructor sizes the arrays from the
 * rarity count and fills them, and RebuildMeshes can fill them again. Every build reuses the
 * scratch arrays and the single MeshBuilder instance, clearing the builder first.
 */
using System;
using UnityEngine;

public static class ShopSlotMeshBuilder
{
    private static readonly Mesh[] SlotBases;
    private static readonly Mesh[] SlotCovers;
    private static readonly Mesh[] LockedSlotParts;
    private static readonly Mesh[] UnlockedSlotParts;

    private static readonly Vector3[] Verts = new Vector3[4];
    private static readonly Vector3[] Uvs = new Vector3[4];
    private static readonly Color[] Colors = new Color[4];

    static ShopSlotMeshBuilder()
    {
        var rarityCount = Enum.GetValues(typeof(CosmeticItem.Rarity)).Length;
        SlotBases = new Mesh[rarityCount];
        SlotCovers = new Mesh[rarityCount];
        LockedSlotParts = new Mesh[rarityCount];
        UnlockedSlotParts = new Mesh[rarityCount];

        RebuildMeshes();
    }

    public static void RebuildMeshes()
    {
        for (var i = 0; i < SlotBases.Length; i++)
        {
            // Array slot i stands for the rarity with value i, so the getters rely on rarity
            // values running from 0 to count − 1.
            var rarityType = (CosmeticItem.Rarity)i;
            var parts = CosmeticItem.PartsPerRarity(rarityType);
            // A wedge is one part's share of the circle: 4 parts give 0.25, a quarter, and zero
            // parts give a full disc.
            var fillAmount = parts == 0 ? 1f : 1f / parts;
            var baseColor = CosmeticItem.Colors.GetRarityColor(rarityType, false);
            var fgColor = CosmeticItem.Colors.GetRarityColor(rarityType, true);

            SlotBases[i] = BuildSlotBase(fgColor);
            SlotCovers[i] = BuildSlotCover(parts, fgColor);
            LockedSlotParts[i] = BuildRadialMesh(fillAmount, new Color(0, 0, 0, .6f));
            UnlockedSlotParts[i] = BuildRadialMesh(fillAmount, baseColor);
        }
    }

    public static Mesh GetSlotBase(CosmeticItem.Rarity rarity)
    {
        return SlotBases[(int)rarity];
    }

    public static Mesh GetSlotCover(CosmeticItem.Rarity rarity)
    {
        return SlotCovers[(int)rarity];
    }

    public static Mesh GetLockedSlotPart(CosmeticItem.Rarity rarity)
    {
        return LockedSlotParts[(int)rarity];
    }

    public static Mesh GetUnlockedSlotPart(CosmeticItem.Rarity rarity)
    {
        return UnlockedSlotParts[(int)rarity];
    }

    private static Mesh BuildRadialMesh(float fillAmount, Color color)
    {
        var builder = MeshBuilder.Instance;
        builder.Clear();

        // The mesh is a unit square around the origin, built as four quadrant quads.
        var xy = new Vector4(-.5f, -.5f, +.5f, +.5f);
        var uv = new Vector4(0, 0, 1, 1);
        var uvX0 = uv.x;
        var uvY0 = uv.y;
        var uvXn = uv.z;
        var uvYn = uv.w;

        for (var k = 0; k < 4; k++)
        {
            Verts[k].z = 0;
            Colors[k] = color;
        }

        for (var i = 0; i < 4; i++)
        {
            // i picks the quadrant: 0 is bottom-left, 1 top-left, 2 top-right and 3 bottom-right.
            // Within each quad the vertices run bottom-left, top-left, top-right, bottom-right.
            float x0, xn;
            if (i < 2)
            {
                x0 = 0f;
                xn = .5f;
            }
            else
            {
                x0 = .5f;
                xn = 1f;
            }

            float y0, yn;
            if (i == 0 || i == 3)
            {
                y0 = 0f;
                yn = .5f;
            }
            else
            {
                y0 = .5f;
                yn = 1f;
            }

            // Building quad
            Verts[0].x = Mathf.Lerp(xy.x, xy.z, x0);
            Verts[1].x = Verts[0].x;
            Verts[2].x = Mathf.Lerp(xy.x, xy.z, xn);
            Verts[3].x = Verts[2].x;

            Verts[0].y = Mathf.Lerp(xy.y, xy.w, y0);
            Verts[1].y = Mathf.Lerp(xy.y, xy.w, yn);
            Verts[2].y = Verts[1].y;
            Verts[3].y = Verts[0].y;

            Uvs[0].x = Mathf.Lerp(uvX0, uvXn, x0);
            Uvs[1].x = Uvs[0].x;
            Uvs[2].x = Mathf.Lerp(uvX0, uvXn, xn);
            Uvs[3].x = Uvs[2].x;
            Uvs[0].y = Mathf.Lerp(uvY0, uvYn, y0);
            Uvs[1].y = Mathf.Lerp(uvY0, uvYn, yn);
            Uvs[2].y = Uvs[1].y;
            Uvs[3].y = Uvs[0].y;

            // Applying radial cut
            var quadFill = fillAmount * 4 - ((i + 2) % 4);
            // (i + 2) % 4 is the quad vertex that sits at the square's center, the pivot of the
            // pie. Subtracting it spreads the fill over top-right, bottom-right, bottom-left and
            // top-left in that order. Fill 1/3 gives 1.33 for top-right, clamped to a full
            // quadrant, then 0.33 for bottom-right; the other two quadrants are left out.
            if (RadialCut(Verts, Uvs, Mathf.Clamp01(quadFill), true, (i + 2) % 4))
                builder.AddQuad(Verts, Uvs, Colors);
        }

        var mesh = new Mesh();
        builder.PopulateMesh(mesh);
        return mesh;
    }

    /// <summary>
    /// Returns false only when the quad should be dropped; otherwise it cuts positions and UVs
    /// alike. BuildRadialMesh always passes invert true, so odd corners cut uninverted and even
    /// corners cut inverted.
    /// </summary>
    private static bool RadialCut(Vector3[] xy, Vector3[] uv, float fill, bool invert, int corner)
    {
        // Nothing to fill
        if (fill < 0.001f) return false;
        // Odd corners invert the fill direction
        if ((corner & 1) == 1) invert = !invert;

        // Nothing to adjust
        if (!invert && fill > 0.999f) return true;

        // Convert 0-1 value into 0 to 90 degrees angle in radians
        var range = Mathf.Clamp01(fill);
        // An inverted cut measures the angle from the other edge. Fill 1 on an even corner gives
        // range 0, so cos is 1 and sin is 0, and the second overload then leaves every vertex
        // where it was.
        if (invert) range = 1 - range;
        range *= Mathf.PI / 2;

        // Calculate the effective X and Y factors
        var cos = Mathf.Cos(range);
        var sin = Mathf.Sin(range);
        RadialCut(xy, cos, sin, invert, corner);
        RadialCut(uv, cos, sin, invert, corner);
        return true;
    }

    /// <summary>
    /// Vertices are named after the pivot corner lhs, in quad order. Dividing by the larger of sin
    /// and cos finds where the angle's ray leaves the square: at 30 degrees, sin 0.5 over cos 0.866
    /// gives 0.577. At 45 degrees both become 1 and the ray meets the opposite corner. Lerp from
    /// lhs then moves one or two vertices onto that point.
    /// </summary>
    private static void RadialCut(Vector3[] xy, float cos, float sin, bool invert, int corner)
    {
        var lhs = corner;
        var rhs = (corner + 1) % 4;
        var opposite = (corner + 2) % 4;
        var diagonal = (corner + 3) % 4;

        // Worked case: fill 1/3 in the bottom-right quadrant uses corner 1, uninverted, at 30
        // degrees. It moves vertices 3 and 0 to (0.5, -0.289), leaving a triangle whose 30-degree
        // angle comes from 0.289 / 0.5 = tan 30. Added to the full top-right quadrant, that makes
        // 120 degrees.
        if ((corner & 1) == 1)
        {
            if (sin > cos)
            {
                cos /= sin;
                sin = 1f;
                if (invert)
                {
                    xy[rhs].x = Mathf.Lerp(xy[lhs].x, xy[opposite].x, cos);
                    xy[opposite].x = xy[rhs].x;
                }
            }
            else if (cos > sin)
            {
                sin /= cos;
                cos = 1f;
                if (!invert)
                {
                    xy[opposite].y = Mathf.Lerp(xy[lhs].y, xy[opposite].y, sin);
                    xy[diagonal].y = xy[opposite].y;
                }
            }
            else
            {
                cos = 1f;
                sin = 1f;
            }

            if (!invert) xy[diagonal].x = Mathf.Lerp(xy[lhs].x, xy[opposite].x, cos);
            else xy[rhs].y = Mathf.Lerp(xy[lhs].y, xy[opposite].y, sin);
        }
        else
        {
            if (cos > sin)
            {
                sin /= cos;
                cos = 1f;
                if (!invert)
                {
                    xy[rhs].y = Mathf.Lerp(xy[lhs].y, xy[opposite].y, sin);
                    xy[opposite].y = xy[rhs].y;
                }
            }
            else if (sin > cos)
            {
                cos /= sin;
                sin = 1f;
                if (invert)
                {
                    xy[opposite].x = Mathf.Lerp(xy[lhs].x, xy[opposite].x, cos);
                    xy[diagonal].x = xy[opposite].x;
                }
            }
            else
            {
                cos = 1f;
                sin = 1f;
            }

            if (invert) xy[diagonal].y = Mathf.Lerp(xy[lhs].y, xy[opposite].y, sin);
            else xy[rhs].x = Mathf.Lerp(xy[lhs].x, xy[opposite].x, cos);
        }
    }

    private static Mesh BuildSlotBase(Color color)
    {
        var mesh = new Mesh
        {
            vertices = new[]
            {
                new Vector3(-.5f, -.5f, 0), new Vector3(-.5f, .5f, 0),
                new Vector3(+.5f, -.5f, 0), new Vector3(+.5f, .5f, 0),
            },
            triangles = new[] { 0, 1, 2, 1, 3, 2 },
            uv = new[]
            {
                new Vector2(0, 0), new Vector2(0, 1),
                new Vector2(1, 0), new Vector2(1, 1),
            },
            colors = new[] { color, color, color, color },
        };
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }

    private static Mesh BuildSlotCover(int parts, Color color)
    {
        var builder = MeshBuilder.Instance;
        builder.Clear();

        // Each part adds one spoke: a quad 0.06 wide running one unit out from the center, rotated
        // by the part's angle. Zero parts add none and give an empty mesh.
        var angle = 360f / parts;
        Uvs[0] = new Vector2(0, 0);
        Uvs[1] = new Vector2(0, 1);
        Uvs[2] = new Vector2(1, 1);
        Uvs[3] = new Vector2(1, 0);
        for (var i = 0; i < 4; i++) Colors[i] = color;

        for (var i = 0; i < parts; i++)
        {
            var quat = Quaternion.Euler(new Vector3(0, 0, i * angle));
            var right = (quat * Vector3.right) * .03f;
            var up = quat * Vector3.up;

            Verts[0] = -right;
            Verts[1] = -right + up;
            Verts[2] = right + up;
            Verts[3] = right;

            builder.AddQuad(Verts, Uvs, Colors);
        }

        var mesh = new Mesh();
        builder.PopulateMesh(mesh);

        return mesh;
    }
}
