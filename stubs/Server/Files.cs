// Stand-in for the app's servers: the static files (placeholder images, OBJ meshes, asset bundles) at the paths the app builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ServerStandIn;

public class Files
{
    readonly Catalogue catalogue;
    // Render results (file names under /download/) that the render server has made.
    readonly HashSet<string> rendered = new HashSet<string>();

    public Files(Catalogue catalogue)
    {
        this.catalogue = catalogue;
    }

    public void AddRendered(string name)
    {
        lock (rendered)
        {
            rendered.Add(name);
        }
    }

    public Reply Get(string path)
    {
        while (path.Contains("//"))
        {
            path = path.Replace("//", "/");
        }
        string name = Path.GetFileName(path);
        string ext = Path.GetExtension(name).ToLowerInvariant();
        string stem = Path.GetFileNameWithoutExtension(name);
        if (name == "appCate_new.json")
        {
            return Reply.Json(Catalogue.Write(catalogue.AppCate));
        }
        if (ext == ".xml" && name.StartsWith("clothdata_"))
        {
            return Reply.Bytes(Encoding.UTF8.GetBytes(catalogue.ClothXml()), "text/xml; charset=utf-8");
        }
        if (ext == ".xml" && name.StartsWith("matchdata_"))
        {
            return Reply.Bytes(Encoding.UTF8.GetBytes(catalogue.MatchXml()), "text/xml; charset=utf-8");
        }
        if (ext == ".html" || ext == ".htm")
        {
            return Reply.Bytes(Encoding.UTF8.GetBytes("<html><body>" + name + "</body></html>"), "text/html; charset=utf-8");
        }
        if (path.Contains("/download/"))
        {
            lock (rendered)
            {
                // A render result exists only once the render server has made it.
                if (!rendered.Contains(name))
                {
                    return Reply.NotFound();
                }
            }
            return Reply.Bytes(Encoding.UTF8.GetBytes(Obj(stem)), "text/plain");
        }
        if (!named(path, name, stem, ext))
        {
            return Reply.NotFound();
        }
        if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
        {
            return Reply.Bytes(Png(64, 64, 0xEE, 0xEE, 0xEE), "image/png");
        }
        if (ext == ".unity3d" && catalogue.ColourCount(stem) > 0)
        {
            // A cloth's colour atlas (Global.createAtlas): one picture a colour, named by its code first, "01_W1001".
            StringBuilder atlas = new StringBuilder("UNITY-STANDIN-ASSETBUNDLE\n");
            for (int i = 1; i <= catalogue.ColourCount(stem); i++)
            {
                atlas.Append(i.ToString("00") + "_" + stem + "\tTexture2D\t\n");
            }
            return Reply.Bytes(Encoding.UTF8.GetBytes(atlas.ToString()), "application/octet-stream");
        }
        if (ext == ".unity3d")
        {
            return Reply.Bytes(Encoding.UTF8.GetBytes(Bundle(path, stem)), "application/octet-stream");
        }
        if (path.Contains("/match_obj/"))
        {
            // matchobjloadlogic unpacks these: LZMA holding OBJ text.
            return Reply.Bytes(SevenZip.Compression.LZMA.LiteralEncoder.Compress(Encoding.UTF8.GetBytes(Obj(stem))), "application/octet-stream");
        }
        if (ext == ".obj")
        {
            return Reply.Bytes(Encoding.UTF8.GetBytes(Obj(stem)), "text/plain");
        }
        return Reply.NotFound();
    }

    /// <summary>
    /// The cloth, outfit (or its pose), head, shoes or background that a file's path names, by the
    /// folders the app builds, is in the catalogue; so is the config's notice picture. The older
    /// screens name an outfit by its clothes ("W1001_W1004") and its pose "match_0_pose_1".
    /// </summary>
    bool named(string path, string name, string stem, string ext)
    {
        List<string> dirs = path.Split('/').ToList();
        string under(string folder) => dirs.IndexOf(folder) < 0 ? string.Empty : dirs[dirs.IndexOf(folder) + 1];
        bool clothes(string names) => names.Split('_').All(c => catalogue.Has("clothes", c, "itemno"));
        if (dirs.Contains("clothes") || dirs.Contains("maps"))
        {
            return catalogue.Has("clothes", under("clothes") + under("maps"), "itemno");
        }
        if (dirs.Contains("app_unity5_data"))
        {
            // A cloth's colour atlas, or its details' ("W1001_dt").
            return catalogue.Has("clothes", stem.EndsWith("_dt") ? stem[..^3] : stem, "itemno");
        }
        if (dirs.Contains("match_frame") || dirs.Contains("match_obj"))
        {
            return catalogue.Has("outfits", under("match_frame") + under("match_obj"), "match_ids");
        }
        if (dirs.Contains("match_icon"))
        {
            return ext == ".unity3d" ? clothes(stem) : catalogue.Has("outfits", name, "mainIcon") || catalogue.Has("outfits", stem, "match_ids");
        }
        if (dirs.Contains("match_cloth"))
        {
            string[] pose = stem.Split('_', 3);
            return catalogue.Has("outfits", stem, "match_ids", "action") || clothes(stem) || pose[0] == "match" && pose.Length == 3 && catalogue.Has("outfits", pose[2], "action");
        }
        if (dirs.Contains("humanmap"))
        {
            return catalogue.Has("heads", name, "headIcon", "headmap") || catalogue.Has("outfits", name, "headmap");
        }
        if (dirs.Contains("shoes"))
        {
            // Its icon (shoesIcon/<assetname>.png), its map, or one of its two meshes (<assetname>_L.obj, _R).
            return catalogue.Has("shoes", name, "map") || catalogue.Has("shoes", Regex.Replace(stem, "_[LR]$", string.Empty), "assetname");
        }
        if (dirs.Contains("bg"))
        {
            // A background's picture by its asset name, or the one its imgurl names.
            return catalogue.Has("backgrounds", stem.StartsWith("match_") ? stem[6..] : stem, "assetname") || catalogue.Has("backgrounds", "{base}" + path, "imgurl");
        }
        return catalogue.Notice.EndsWith(path);
    }

    /// <summary>
    /// A bundle in the engine stand-in's format, holding what the app loads from it by name: an
    /// outfit's or pose's model under match_cloth/, a cloth's colour or normal map (front and back)
    /// under the maps, else an outfit picture.
    /// </summary>
    public static string Bundle(string path, string stem)
    {
        StringBuilder sb = new StringBuilder("UNITY-STANDIN-ASSETBUNDLE\n");
        if (path.Contains("/match_cloth/"))
        {
            sb.Append(stem + "\tGameObject\tMeshFilter,MeshRenderer\n");
            sb.Append(stem + "\tMaterial\tStandard\n");
        }
        else if (stem.EndsWith("_nmap"))
        {
            sb.Append(stem + "\tTexture2D\t\n" + stem + "_b\tTexture2D\t\n");
        }
        else if (stem.Contains("_color_"))
        {
            sb.Append(stem + "\tTexture2D\t\n" + stem.Replace("_color_", "_color_b_") + "\tTexture2D\t\n");
        }
        else
        {
            string picture = Convert.ToBase64String(Png(64, 64, 0xEE, 0xEE, 0xEE));
            sb.Append(stem + "\tTexture2D\t" + picture + "\n");
            // An older outfit's picture also holds one of each of its clothes, which name it ("W1001_W1004"), before the
            // "_0" one whose name holds them all: a swatch takes the first picture whose name holds its cloth's.
            foreach (string part in path.Contains("/match_icon/") && stem.Contains('_') ? stem.Split('_') : new string[0])
            {
                sb.Append(part + "\tTexture2D\t" + picture + "\n");
            }
            sb.Append(stem + "_0\tTexture2D\t" + picture + "\n");
        }
        return sb.ToString();
    }

    /// <summary>
    /// A small box, 0.4 wide, 0.6 high, 0.2 deep, with texture coordinates and normals.
    /// </summary>
    public static string Obj(string name)
    {
        StringBuilder sb = new StringBuilder("# " + name + "\no " + name + "\n");
        float[] x = { -0.2f, 0.2f }, y = { 0f, 0.6f }, z = { -0.1f, 0.1f };
        foreach (float a in x)
        {
            foreach (float b in y)
            {
                foreach (float c in z)
                {
                    sb.Append(FormattableString.Invariant($"v {a} {b} {c}\n"));
                }
            }
        }
        sb.Append("vt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\n");
        sb.Append("vn -1 0 0\nvn 1 0 0\nvn 0 -1 0\nvn 0 1 0\nvn 0 0 -1\nvn 0 0 1\n");
        // Vertex i is (x[i>>2], y[(i>>1)&1], z[i&1]), numbered from 1 in the faces.
        int[][] quads = { new[] { 1, 2, 4, 3, 1 }, new[] { 5, 7, 8, 6, 2 }, new[] { 1, 5, 6, 2, 3 }, new[] { 3, 4, 8, 7, 4 }, new[] { 1, 3, 7, 5, 5 }, new[] { 2, 6, 8, 4, 6 } };
        foreach (int[] q in quads)
        {
            sb.Append($"f {q[0]}/1/{q[4]} {q[1]}/2/{q[4]} {q[2]}/3/{q[4]}\n");
            sb.Append($"f {q[0]}/1/{q[4]} {q[2]}/3/{q[4]} {q[3]}/4/{q[4]}\n");
        }
        return sb.ToString();
    }

    /// <summary>
    /// A PNG of one colour: 8-bit RGB, no filtering.
    /// </summary>
    public static byte[] Png(int width, int height, byte r, byte g, byte b)
    {
        MemoryStream raw = new MemoryStream();
        for (int row = 0; row < height; row++)
        {
            raw.WriteByte(0);
            for (int col = 0; col < width; col++)
            {
                raw.WriteByte(r);
                raw.WriteByte(g);
                raw.WriteByte(b);
            }
        }
        MemoryStream packed = new MemoryStream();
        using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
        {
            raw.Position = 0;
            raw.CopyTo(z);
        }
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        byte[] head = new byte[13];
        bigEndian(head, 0, width);
        bigEndian(head, 4, height);
        head[8] = 8;
        head[9] = 2;
        chunk(png, "IHDR", head);
        chunk(png, "IDAT", packed.ToArray());
        chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    /// <summary>
    /// Width and height from a PNG or JPEG header; (0, 0) when neither.
    /// </summary>
    public static (int, int) ImageSize(byte[] data)
    {
        if (data.Length > 24 && data[0] == 137 && data[1] == 80)
        {
            return (readBig(data, 16), readBig(data, 20));
        }
        int i = 2;
        while (data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length)
        {
            if (data[i] != 0xFF)
            {
                break;
            }
            byte marker = data[i + 1];
            int len = (data[i + 2] << 8) | data[i + 3];
            if (marker >= 0xC0 && marker <= 0xC3)
            {
                return ((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
            }
            i += 2 + len;
        }
        return (0, 0);
    }

    static void chunk(Stream s, string type, byte[] data)
    {
        byte[] len = new byte[4];
        bigEndian(len, 0, data.Length);
        s.Write(len);
        byte[] body = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
        data.CopyTo(body, 4);
        s.Write(body);
        byte[] crc = new byte[4];
        bigEndian(crc, 0, (int)crc32(body));
        s.Write(crc);
    }

    static uint crc32(byte[] data)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte d in data)
        {
            c ^= d;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
        }
        return c ^ 0xFFFFFFFF;
    }

    static void bigEndian(byte[] b, int at, int v)
    {
        b[at] = (byte)(v >> 24);
        b[at + 1] = (byte)(v >> 16);
        b[at + 2] = (byte)(v >> 8);
        b[at + 3] = (byte)v;
    }

    static int readBig(byte[] b, int at)
    {
        return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
    }
}
