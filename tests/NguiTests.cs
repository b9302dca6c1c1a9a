using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityExtension;
using Xunit;

[Collection("Engine")]
public class NguiTests
{
    static void startEngine()
    {
        Engine.Init(Path.Combine(Path.GetTempPath(), "nguitests-" + Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void ATapOnTheScaleButtonRunsItsOnClickListAndTogglesTheLicenceZoom()
    {
        startEngine();
        LicenseMgr mgr = null;
        Engine.LoadScene(() => mgr = new GameObject("LicensePanel").AddComponent<LicenseMgr>());
        GameObject scaleBtn = new GameObject("scaleBtn");
        scaleBtn.transform.SetParent(mgr.transform);
        EventDelegate.Add(scaleBtn.AddComponent<UIButton>().onClick, new EventDelegate(mgr, "scaleBtn_Click"));

        UICamera.Click(scaleBtn);
        Assert.Equal(new Vector3(2, 2, 2), mgr.mainTex.localScale);
        UICamera.Click(scaleBtn);
        Assert.Equal(new Vector3(1, 1, 1), mgr.mainTex.localScale);
    }

    [Fact]
    public void ATapSendsOnClickToTheControlsOwnScript()
    {
        startEngine();
        CloseSelfOnClick close = null;
        Engine.LoadScene(() => close = new GameObject("closeBtn").AddComponent<CloseSelfOnClick>());

        UICamera.Click(close.gameObject);

        Assert.False(close.YinShiPanel.activeSelf);
    }

    const string quadAndTriangle = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0.5 2 -1\nvt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\nvn 0 0 1\n"
        + "f 1/1/1 2/2/1 3/3/1 4/4/1\nf 4/4/1 3/3/1 5/1/1\n";

    // quadAndTriangle with a comment line, LZMA-compressed by xz-utils: matches, repeats and the end marker, size -1.
    const string quadAndTriangleLzma = "5d00000100ffffffffffffffff0011880aa7c9553e2d4bf4eb2cff8d91b23808ad67033de41e5550c26b8ab145331cbe801276b74b"
        + "42f060dd4f4e4238108ff0f24237523e035e327c4c0b3df0e71486aa63d00d843aa4d5ed2210eb730eb0dd211ffdccc100";

    /// <summary>What matchobjloadlogic.unzippingObjData does: 5 property bytes, an 8-byte length, the stream from 13.</summary>
    static string unzip(byte[] file)
    {
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
        byte[] props = new byte[5];
        Array.Copy(file, props, 5);
        decoder.SetDecoderProperties(props);
        MemoryStream input = new MemoryStream(file);
        input.Seek(13, SeekOrigin.Begin);
        MemoryStream output = new MemoryStream();
        decoder.Code(input, output, input.Length, BitConverter.ToInt64(file, 5), null);
        return Encoding.ASCII.GetString(output.ToArray());
    }

    [Fact]
    public void TheDecoderReadsAnXzUtilsStreamAndTheServersLiteralStream()
    {
        string fromXz = unzip(Convert.FromHexString(quadAndTriangleLzma));
        Assert.Equal("# quad and triangle\n" + quadAndTriangle, fromXz);

        byte[] big = Encoding.ASCII.GetBytes(new StringBuilder().Insert(0, quadAndTriangle, 2000).ToString());
        Assert.Equal(Encoding.ASCII.GetString(big), unzip(SevenZip.Compression.LZMA.LiteralEncoder.Compress(big)));
    }

    [Fact]
    public void AnObjPolygonBecomesATriangleFanWithAVertexPerCorner()
    {
        OBJData data = OBJLoader.LoadOBJ(new MemoryStream(Encoding.ASCII.GetBytes(quadAndTriangle)));
        Mesh mesh = new Mesh();
        mesh.LoadOBJ(data);

        // Corners 4/4/1 and 3/3/1 repeat; 5/1/1 is a new pairing of position and uv.
        Assert.Equal(5, mesh.vertices.Length);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 3, 2, 4 }, mesh.triangles);
        Assert.Equal(new Vector3(0.5f, 2, -1), mesh.vertices[4]);
        Assert.Equal(new Vector2(0, 0), mesh.uv[4]);
        Assert.Equal(new Vector3(0, 0, 1), mesh.normals[2]);
        Assert.Null(OBJLoader.LoadOBJ(new MemoryStream(Encoding.ASCII.GetBytes("v 1 2 3\n"))));
    }
}
