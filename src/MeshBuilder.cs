// Gathers quads (corners, uvs, colours) and writes them into a Mesh, two triangles a quad; one shared
// instance, cleared before each mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshBuilder
{
    private static MeshBuilder instance;

    public static MeshBuilder Instance
    {
        get
        {
            if (instance == null)
                instance = new MeshBuilder();
            return instance;
        }
    }

    private readonly List<Vector3> vertices = new List<Vector3>();
    private readonly List<Vector2> uvs = new List<Vector2>();
    private readonly List<Color> colors = new List<Color>();
    private readonly List<int> triangles = new List<int>();

    public void Clear()
    {
        vertices.Clear();
        uvs.Clear();
        colors.Clear();
        triangles.Clear();
    }

    /// <summary>
    /// Corners in order round the quad (0, 1, 2, 3); the triangles are 0-1-2 and 2-3-0.
    /// </summary>
    public void AddQuad(Vector3[] verts, Vector3[] quadUvs, Color[] quadColors)
    {
        var start = vertices.Count;
        for (var i = 0; i < 4; i++)
        {
            vertices.Add(verts[i]);
            uvs.Add(quadUvs[i]);
            colors.Add(quadColors[i]);
        }

        triangles.Add(start);
        triangles.Add(start + 1);
        triangles.Add(start + 2);
        triangles.Add(start + 2);
        triangles.Add(start + 3);
        triangles.Add(start);
    }

    public void PopulateMesh(Mesh mesh)
    {
        mesh.Clear();
        mesh.SetVertices(vertices);
        mesh.SetUVs(0, uvs);
        mesh.SetColors(colors);
        mesh.SetTriangles(triangles, 0);
        mesh.RecalculateBounds();
    }
}
