// A plain stand-in for the Unity engine: textures, materials, shaders, meshes and text assets as value holders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        /// The picture this texture holds (PNG or JPEG file bytes), if any: a camera shot keeps the camera's picture.
        internal byte[] image;
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format is kept, but mipChain is ignored. No mip levels are ever built, unlike in
        /// Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }

        /// Reads the size from a PNG or JPEG header; false (and an 8x8 texture, as the engine gives) for other data.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) { width = height = 8; image = null; return false; }
            width = w; height = h; image = data;
            return true;
        }
        /// <summary>
        /// Does nothing here. In Unity, Apply uploads pixel changes made on the CPU side to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        /// Copies from the active RenderTexture or, with none, from the screen, whose picture is the camera's (Engine.CameraImagePath).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // The source rectangle and destX and destY are not used here: the whole held picture
            // is taken as it is, whereas Unity copies only the source rectangle of pixels, to that
            // position in the texture.
            byte[] from = RenderTexture.active != null ? RenderTexture.active.image
                : Engine.CameraImagePath != null && File.Exists(Engine.CameraImagePath) ? File.ReadAllBytes(Engine.CameraImagePath) : null;
            image = from;
        }

        /// <summary>
        /// Unity encodes the texture's actual pixels. This stub gives back the held picture's own
        /// bytes when they start like a PNG, and otherwise a white PNG of the texture's size, so
        /// pixel data never reaches the output.
        /// </summary>
        public byte[] EncodeToPNG() { return image != null && image[0] == 0x89 ? image : Png(width, height); }
        /// The picture held when it is a JPEG; otherwise a PNG of the texture's size, which LoadImage reads back alike.
        public byte[] EncodeToJPG() { return image != null && image[0] == 0xFF ? image : EncodeToPNG(); }
        /// <summary>
        /// The quality argument is ignored, and the result may be PNG bytes. Unity always encodes a
        /// JPEG at the given quality.
        /// </summary>
        public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0xD8 || marker == 0x01 || marker >= 0xD0 && marker <= 0xD7) { i += 2; continue; }
                int len = d[i + 2] << 8 | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        /// A real PNG of the given size, all white.
        internal static byte[] Png(int width, int height)
        {
            width = Math.Max(width, 1); height = Math.Max(height, 1);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];
                for (int i = 1; i < row.Length; i++) row[i] = 255;
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Put(ihdr, 0, (uint)width); Put(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            var tail = new byte[4];
            Put(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Every call makes a new texture, and ReleaseTemporary does nothing. Unity instead hands
        /// out and takes back textures from a shared pool of temporary render textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// No pixels are drawn: dest only takes the picture source holds.
        public static void Blit(Texture source, RenderTexture dest) { if (dest != null) dest.image = source == null ? null : source.image; }
    }

    public sealed class WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// A camera device stand-in whose frames are the picture in Engine.CameraImagePath (1280x720 when there is none).
    public sealed class WebCamTexture : Texture
    {
        /// <summary>
        /// Always one device named "Camera 0", and a new array on each read. Unity lists the
        /// machine's real cameras, and that list can be empty.
        /// </summary>
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0" } }; } }
        public string deviceName;
        public int requestedWidth;
        public bool isPlaying { get; private set; }

        public WebCamTexture() { width = height = 16; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : this()
        {
            this.deviceName = deviceName; this.requestedWidth = requestedWidth;
        }
        public void Play()
        {
            int w = 1280, h = 720;
            image = Engine.CameraImagePath != null && File.Exists(Engine.CameraImagePath) ? File.ReadAllBytes(Engine.CameraImagePath) : null;
            if (!Texture2D.ImageSize(image, out w, out h)) { w = 1280; h = 720; image = null; }
            width = w; height = h; isPlaying = true;
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }

        /// The frame's pixels, rows from the bottom up as the engine gives them: the picture's when it is a PNG, else mid grey.
        public Color32[] GetPixels32()
        {
            var pixels = new Color32[width * height];
            byte[][] rows = image != null && image[0] == 0x89 ? Png.Decode(image) : null;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[(height - 1 - y) * width + x] = rows == null ? new Color32(128, 128, 128, 255)
                        : new Color32(rows[y][x * 4], rows[y][x * 4 + 1], rows[y][x * 4 + 2], rows[y][x * 4 + 3]);
            return pixels;
        }
    }

    /// Reads a non-interlaced PNG (grey, RGB, palette, grey+alpha or RGBA, any bit depth) into RGBA rows, top row first.
    static class Png
    {
        internal static byte[][] Decode(byte[] d)
        {
            int w = 0, h = 0, depth = 8, type = 0;
            byte[] palette = new byte[0], alpha = new byte[0];
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int len = d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
                string kind = Encoding.ASCII.GetString(d, i + 4, 4);
                int at = i + 8;
                if (kind == "IHDR") { w = d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; h = d[at + 4] << 24 | d[at + 5] << 16 | d[at + 6] << 8 | d[at + 7]; depth = d[at + 8]; type = d[at + 9]; }
                else if (kind == "PLTE") palette = Slice(d, at, len);
                else if (kind == "tRNS") alpha = Slice(d, at, len);
                else if (kind == "IDAT") idat.Write(d, at, len);
                i = at + len + 4;
            }
            int channels = type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 1;
            int bpp = Math.Max(1, channels * depth / 8), stride = (w * channels * depth + 7) / 8;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] data = raw.ToArray();
            var rows = new byte[h][];
            byte[] prev = new byte[stride], cur;
            for (int y = 0; y < h; y++, prev = cur)
            {
                int f = data[y * (stride + 1)];
                cur = Slice(data, y * (stride + 1) + 1, stride);
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= bpp ? cur[x - bpp] : 0, b = prev[x], c = x >= bpp ? prev[x - bpp] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    cur[x] += (byte)(f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0);
                }
                rows[y] = new byte[w * 4];
                for (int x = 0; x < w; x++)
                {
                    var v = new int[channels];
                    for (int k = 0; k < channels; k++)
                    {
                        int bit = (x * channels + k) * depth;
                        v[k] = depth == 16 ? cur[bit / 8] : depth == 8 ? cur[bit / 8] : cur[bit / 8] >> (8 - depth - bit % 8) & ((1 << depth) - 1);
                    }
                    int scale = depth < 8 && type == 0 ? 255 / ((1 << depth) - 1) : 1;
                    byte[] o = rows[y];
                    if (type == 3) { int e = v[0]; o[x * 4] = At(palette, e * 3); o[x * 4 + 1] = At(palette, e * 3 + 1); o[x * 4 + 2] = At(palette, e * 3 + 2); o[x * 4 + 3] = e < alpha.Length ? alpha[e] : (byte)255; }
                    else if (channels <= 2) { o[x * 4] = o[x * 4 + 1] = o[x * 4 + 2] = (byte)(v[0] * scale); o[x * 4 + 3] = channels == 2 ? (byte)v[1] : (byte)255; }
                    else { o[x * 4] = (byte)v[0]; o[x * 4 + 1] = (byte)v[1]; o[x * 4 + 2] = (byte)v[2]; o[x * 4 + 3] = channels == 4 ? (byte)v[3] : (byte)255; }
                }
            }
            return rows;
        }
        static byte[] Slice(byte[] d, int at, int len) { var r = new byte[len]; Array.Copy(d, at, r, 0, len); return r; }
        static byte At(byte[] d, int i) { return i < d.Length ? d[i] : (byte)0; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// Every shader name is found: the stand-in has no shader files to miss.
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<string, object>(source.values); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string n, Color v) { values[n] = v; }
        public void SetFloat(string n, float v) { values[n] = v; }
        public void SetTexture(string n, Texture v) { values[n] = v; }
        Color GetColor(string n) { return values.TryGetValue(n, out object v) ? (Color)v : Color.white; }
        Texture GetTexture(string n) { return values.TryGetValue(n, out object v) ? (Texture)v : null; }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Unity's Mesh array properties return copies, and assigning them updates the mesh. Here
        /// they are plain fields: callers get the arrays themselves, so editing an element changes
        /// the mesh directly. Bounds and normals stay unchanged until they are read or
        /// recalculated.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds();
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal static Mesh Quad()
        {
            return new Mesh
            {
                name = "Quad",
                vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) },
                uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
                triangles = new[] { 0, 3, 1, 3, 0, 2 },
                normals = new[] { -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward },
            };
        }

        /// The vertices, uvs and (fan-split) faces of OBJ text.
        internal static Mesh FromObj(string text)
        {
            var v = new List<Vector3>();
            var vt = new List<Vector2>();
            var tris = new List<int>();
            foreach (string line in text.Split('\n'))
            {
                string[] p = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                if (p[0] == "v" && p.Length >= 4) v.Add(new Vector3(F(p[1]), F(p[2]), F(p[3])));
                else if (p[0] == "vt" && p.Length >= 3) vt.Add(new Vector2(F(p[1]), F(p[2])));
                else if (p[0] == "f")
                    for (int i = 3; i < p.Length; i++)
                    {
                        tris.Add(Index(p[1], v.Count)); tris.Add(Index(p[i - 1], v.Count)); tris.Add(Index(p[i], v.Count));
                    }
            }
            var mesh = new Mesh { vertices = v.ToArray(), triangles = tris.ToArray() };
            if (vt.Count == v.Count) mesh.uv = vt.ToArray();
            mesh.RecalculateNormals();
            return mesh;
        }
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        static int Index(string s, int count) { int i = int.Parse(s.Split('/')[0], CultureInfo.InvariantCulture); return i < 0 ? count + i : i - 1; }
    }

    public sealed class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }
}
