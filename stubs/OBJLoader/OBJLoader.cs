// Stand-in for the runtime OBJ loader plug-in (OBJLoader, OBJData, UnityExtension.LoadOBJ): parses OBJ text into mesh arrays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>One mesh ready for the engine: a vertex per distinct v/vt/vn triple, faces as triangles.</summary>
public class OBJData
{
    public List<Vector3> vertices = new List<Vector3>();
    public List<Vector2> uvs = new List<Vector2>();
    public List<Vector3> normals = new List<Vector3>();
    public List<int> triangles = new List<int>();
}

public static class OBJLoader
{
    /// <summary>Reads v, vt, vn and f lines (other lines are skipped); polygons become triangle fans. Null when the text holds no face or cannot be read.</summary>
    public static OBJData LoadOBJ(Stream stream)
    {
        List<Vector3> positions = new List<Vector3>();
        List<Vector2> texCoords = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();
        Dictionary<string, int> corners = new Dictionary<string, int>();
        OBJData data = new OBJData();
        try
        {
            StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                switch (parts[0])
                {
                    case "v":
                        positions.Add(new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                        break;
                    case "vt":
                        texCoords.Add(new Vector2(ParseFloat(parts[1]), parts.Length > 2 ? ParseFloat(parts[2]) : 0f));
                        break;
                    case "vn":
                        normals.Add(new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                        break;
                    case "f":
                        int[] face = new int[parts.Length - 1];
                        for (int i = 1; i < parts.Length; i++)
                            face[i - 1] = Corner(parts[i], positions, texCoords, normals, corners, data);
                        for (int i = 1; i + 1 < face.Length; i++)
                        {
                            data.triangles.Add(face[0]);
                            data.triangles.Add(face[i]);
                            data.triangles.Add(face[i + 1]);
                        }
                        break;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("OBJLoader: " + e.Message);
            return null;
        }
        return data.triangles.Count > 0 ? data : null;
    }

    /// <summary>The mesh vertex of one face corner "v", "v/vt", "v//vn" or "v/vt/vn"; indices are 1-based, negative ones count back.</summary>
    static int Corner(string token, List<Vector3> positions, List<Vector2> texCoords, List<Vector3> normals, Dictionary<string, int> corners, OBJData data)
    {
        int index;
        if (corners.TryGetValue(token, out index))
            return index;
        string[] ids = token.Split('/');
        index = data.vertices.Count;
        data.vertices.Add(positions[Resolve(ids[0], positions.Count)]);
        bool hasUV = ids.Length > 1 && ids[1].Length > 0;
        bool hasNormal = ids.Length > 2 && ids[2].Length > 0;
        // uv and normals stay as long as the vertices once any corner has them; corners without get zero.
        if (hasUV || data.uvs.Count > 0)
            Pad(data.uvs, index, hasUV ? texCoords[Resolve(ids[1], texCoords.Count)] : Vector2.zero);
        if (hasNormal || data.normals.Count > 0)
            Pad(data.normals, index, hasNormal ? normals[Resolve(ids[2], normals.Count)] : Vector3.zero);
        corners[token] = index;
        return index;
    }

    static void Pad<T>(List<T> list, int index, T value)
    {
        while (list.Count < index)
            list.Add(default(T));
        list.Add(value);
    }

    static int Resolve(string id, int count)
    {
        int i = int.Parse(id, CultureInfo.InvariantCulture);
        return i < 0 ? count + i : i - 1;
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}

namespace UnityExtension
{
    public static class OBJMeshExtension
    {
        /// <summary>Replaces the mesh's geometry with the loaded OBJ data.</summary>
        public static void LoadOBJ(this Mesh mesh, OBJData data)
        {
            Vector2[] uv = new Vector2[data.uvs.Count > 0 ? data.vertices.Count : 0];
            data.uvs.CopyTo(uv);
            Vector3[] normals = new Vector3[data.normals.Count > 0 ? data.vertices.Count : 0];
            data.normals.CopyTo(normals);
            mesh.vertices = data.vertices.ToArray();
            mesh.uv = uv;
            mesh.normals = normals;
            mesh.triangles = data.triangles.ToArray();
        }
    }
}
