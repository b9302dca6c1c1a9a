/*
 * Drives the outfit screens with xUnit facts. Each fact starts from Consented, which passes the
 * consent panel and the notice and waits for three outfit cards, and then scripts taps and swipes
 * through app.Run and reads the dump it returns. Cards pulls from that dump the item numbers of
 * cards whose pictures have arrived, and Records reads the server's log. LogIn signs in before
 * bookmarks or the photo search are used. The photo and QR facts point Engine.CameraImagePath at a
 * file written here, with Png building the QR image, and clear it again before their assertions.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// Jobs N11-N17 through the scene the start builds: browsing outfits, fitting one, its 360-degree frames and 3D
/// parts, the outfits of a cloth, bookmarks, the photo search and the QR scan.
/// </summary>
[Collection("Engine")]
public class Jobs13Tests
{
    /// <summary>The app past the consent panel and the notice, its first outfits up; with scarf, the catalogue holds a
    /// women's scarf (W1007) that no outfit has.</summary>
    static AppSession Consented(bool scarf = false)
    {
        // null keeps the shipped catalogue. With scarf, the callback adds W1007, a deep copy of
        // W1001 with its own number, name and an empty tag array.
        AppSession app = new AppSession(!scarf ? null : AppSession.Catalogue(root =>
        {
            JsonNode c = root["clothes"].AsArray().First(x => (string)x["itemno"] == "W1001").DeepClone();
            c["itemno"] = "W1007";
            c["shortname"] = "丝巾";
            c["tags"] = new JsonArray();
            root["clothes"].AsArray().Add(c);
        }));
        Assert.True(app.Until(() => UnityEngine.Object.FindObjectOfType<FirstYSMgr>() != null));
        app.Run("call FirstYSMgr.okBtn_OnClick", "call NoticeMgr.toClose");
        // Facts start only once the three outfit cards exist.
        Assert.True(app.Until(() => FindObjMgr.getMainMgr()._matchMgr.matchItemList.Count == 3));
        return app;
    }

    /// <summary>Logs in with the server stand-in's test account, from the personal centre, and goes back.</summary>
    static void LogIn(AppSession app)
    {
        app.LogIn();
        // Goes back from the personal centre, so the next taps reach the outfit screen.
        app.Run("call SetMgr.backBtn_OnClick");
    }

    static string Records(AppSession app)
    {
        string log = Path.Combine(app.Data, "server", "records.log");
        // A missing log reads as an empty string, so checks made before the first record do not
        // throw.
        return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
    }

    static string[] Cards(string screen, string list)
    {
        // Keeps lines under /Main Camera/<list>/ that report a mainUITex picture, and takes the
        // path segment before the last one. For .../F3003/mainUITex [picture 64x64] that is F3003.
        // Cards still without a picture are left out, and the order is the dump's order.
        return screen.Split('\n').Where(l => l.StartsWith("/Main Camera/" + list + "/") && l.Contains("/mainUITex [picture")).Select(l => l.Split('/').Reverse().Skip(1).First()).ToArray();
    }

    [Fact]
    public void N11_OutfitsBrowseToBothEndsRecordEachCentredOneAndSwitchLayoutAndSex()
    {
        using (AppSession app = Consented())
        {
            // At the first outfit, going back shows the first-outfit toast.
            Assert.Contains("_toastMgr/mainLabel: 已经是第一套了", app.Run("call MatchMgr.lastBtn_click", "show"));
            // Three nexts from the first of three outfits go past the last one, which gives the
            // last-outfit toast.
            string end = app.Run("call MatchMgr.nextBtn_click", "call MatchMgr.nextBtn_click", "call MatchMgr.nextBtn_click", "show");
            Assert.Contains("_toastMgr/mainLabel: 已经是最后一套了", end);
            // The cards' pictures come from the server stand-in, which may answer after the taps.
            app.Until(() => Cards(app.Run("show"), "_matchMgr/cardHorizontal/cardScrollView/_UICenterOnChild").Length == 3);
            Assert.Equal(new[] { "F3001", "F3002", "F3003" }, Cards(app.Run("show"), "_matchMgr/cardHorizontal/cardScrollView/_UICenterOnChild"));
            // Each outfit the taps centred writes a record carrying its id.
            Assert.True(app.Until(() => Records(app).Contains("\"match_ids\":\"F3002\"") && Records(app).Contains("\"match_ids\":\"F3003\"")));

            // showBtn switches to the tiled layout, whose button then reads 卡片式排列.
            string tiles = app.Run("call MatchMgr.showBtn_OnClick", "show");
            Assert.Contains("_matchMgr/showBtn: 卡片式排列", tiles);
            Assert.Equal(new[] { "F3001", "F3002", "F3003" }, Cards(tiles, "_matchMgr/tileVertical/tileScrollView/tileRoot"));

            // Switches back to cards, then changes sex through the settings manager. The men's
            // first outfit is then recorded.
            app.Run("call MatchMgr.showBtn_OnClick", "call SetMgr.sexswitchBtn_OnClick");
            Assert.True(app.Until(() => Records(app).Contains("\"match_ids\":\"M4001\"")));
            // Already at the men's first outfit, going back gives the first-outfit toast.
            string men = app.Run("replies", "call MatchMgr.lastBtn_click", "show");
            Assert.Equal(new[] { "M4001", "M4002", "M4003" }, Cards(men, "_matchMgr/cardHorizontal/cardScrollView/_UICenterOnChild"));
            Assert.Contains("_toastMgr/mainLabel: 已经是第一套了", men);
        }
    }

    [Fact]
    public void N12_FittingTheCentredOutfitFetchesItsPiecesAndPutsThemOnTheModel()
    {
        using (AppSession app = Consented())
        {
            // Next centres the second outfit, and fitBtn fits it.
            app.Run("call MatchMgr.nextBtn_click", "call MatchMgr.fitBtn_OnClick");
            // The model on show wears the pieces.
            Assert.True(app.Until(() => app.Run("show").Contains("/ModelRoot/model_0_A(Clone)/Global/W1005_K [worn")));
            string screen = app.Run("show");
            Assert.Contains("/ModelRoot/model_0_A(Clone)/Global/W1002 [worn", screen);
            Assert.Contains("[FittingMgr]", screen);
            Assert.Contains("basketRoot/W1002/nameLabel: 条纹衬衫", screen);
            Assert.Contains("basketRoot/W1005/nameLabel: 百褶裙", screen);
            Assert.DoesNotContain("[MatchMgr]", screen);
        }
    }

    [Fact]
    public void N13_AnOutfitsFramesFillTheLoadersEighteenSlotsTurnAndAreFreedWhenTheNextCardComes()
    {
        using (AppSession app = Consented())
        {
            app.Run("call F3001/matchItemSelf.icon3dBtn_OnClick");
            matchItemSelf card = FindObjMgr.getMainMgr()._matchMgr.matchItemList[0].GetComponent<matchItemSelf>();
            // Polled until the frame loader reports finishState and the card is back in state 0.
            Assert.True(app.Until(() => card._LoadMatchFrameMgr2.getState() == LoadMatchFrameMgr.finishState && card.curState == 0));
            string frames = app.Run("show");
            // A frame texture replaces the card's own picture.
            Assert.Contains("F3001/FrameTexture(Clone)/frameTexture [picture 64x64]", frames);
            Assert.DoesNotContain("F3001/mainUITex", frames);
            Assert.All(card._LoadMatchFrameMgr2._unityDownLoads, d => Assert.NotNull(d.loadTex));
            // 18 frame files are cached for F3001 under persistentDataPath/temp/match_frame.
            Assert.Equal(18, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "temp", "match_frame", "F3001")).Length);

            // A swipe to the left, the other way from the front, shows the last frame.
            Assert.Contains("F3001/FrameTexture(Clone) [frame 18]", app.Run("swipe 340 1000 300 1000", "show"));

            // Moving to the next card frees the frames: the picture returns, no frame texture is
            // left, and every slot's loadTex is null.
            string next = app.Run("call MatchMgr.nextBtn_click", "show");
            Assert.Contains("F3001/mainUITex [picture", next);
            Assert.DoesNotContain("FrameTexture", next);
            Assert.All(card._LoadMatchFrameMgr2._unityDownLoads, d => Assert.Null(d.loadTex));
        }
    }

    [Fact]
    public void AnOutfitsPackedPartsUnpackIntoMeshesOnItsPosedModelWithItsHeadMap()
    {
        using (AppSession app = Consented())
        {
            app.Run("call F3001/matchItemSelf.LoadHumanModel_v2020");
            matchItemSelf card = FindObjMgr.getMainMgr()._matchMgr.matchItemList[0].GetComponent<matchItemSelf>();
            // The pieces hang under an object named after the outfit, on the posed model.
            Func<Transform> parts = () => card.curMatchHuman == null ? null : card.curMatchHuman.transform.Cast<Transform>().FirstOrDefault(t => t.name == "F3001");
            Assert.True(app.Until(() => parts() != null));
            // The part objects keep the packed files' names.
            Assert.Equal(new[] { "part_1.zip", "part_2.zip" }, parts().Cast<Transform>().Select(t => t.name));
            // 36 triangle indices per mesh, which is 12 triangles.
            Assert.All(parts().Cast<Transform>(), t => Assert.Equal(36, t.GetComponent<MeshFilter>().mesh.triangles.Length));
            MatchHumanMgr human = card.curMatchHuman.GetComponent<MatchHumanMgr>();
            Assert.Equal(("pose_1", 64), (human.curPose, human.curHeadTex.width));
        }
    }

    [Fact]
    public void N14_TheOutfitsOfAClothOpenInTheDisplayAndAClothWithNoneKeepsItsDetail()
    {
        using (AppSession app = Consented(scarf: true))
        {
            // W1001's outfits, F3001 and F3003, open in the display in place of its detail.
            string outfits = app.Run("call mainMgr.goodsBtn_OnClick", "replies", "call W1001/goodsItemSelf.Btn_OnClick", "replies",
                "call goodsDetailSelf.detailmatchBtn_OnClick", "replies", "show");
            Assert.Contains("_matchDisPlayMgr/titleLabel: 搭配", outfits);
            Assert.Equal(new[] { "F3001", "F3003" }, Cards(outfits, "_matchDisPlayMgr"));
            Assert.DoesNotContain("[goodsDetailSelf]", outfits);

            // W1007 has no outfit: a toast shows, the detail stays and the display does not open.
            string none = app.Run("call MatchDisPlayMgr.backBtn_OnClick", "call W1007/goodsItemSelf.Btn_OnClick", "replies",
                "call goodsDetailSelf.detailmatchBtn_OnClick", "replies", "show");
            Assert.Contains("_toastMgr/mainLabel: 该商品暂无搭配", none);
            Assert.Contains("_goodsDetailSelf/IDLabel: W1007", none);
            Assert.DoesNotContain("[MatchDisPlayMgr]", none);
            // The display's last card handed its picture on to no card of the outfit list, whose new cards show theirs.
            app.Run("call SetMgr.sexswitchBtn_OnClick", "call mainMgr.matchBtn_OnClick");
            // Polled until the outfit list shows exactly the men's three cards, each with its
            // picture.
            Assert.True(app.Until(() => Cards(app.Run("show"), "_matchMgr").SequenceEqual(new[] { "M4001", "M4002", "M4003" })));
        }
    }

    [Fact]
    public void N15_ABookmarkIsKeptPerSexThroughARestartListedFromThePersonalCentreAndRemoved()
    {
        using (AppSession app = Consented())
        {
            // Signs in before bookmarking.
            LogIn(app);
            app.Run("call MatchMgr.nextBtn_click", "call MatchMgr.collectBtn_click", "replies");
            // matchcollect0 holds the women's bookmark and matchcollect1 the men's.
            Assert.Equal("F3002", PlayerPrefs.GetString("matchcollect0"));
            // The record carries both sexes' bookmarks, the men's still empty.
            Assert.Contains("\"fcollect_match\":\"F3002\",\"mcollect_match\":\"\"", Records(app));

            // After the restart, waits for the three cards again.
            app.Launch();
            Assert.True(app.Until(() => FindObjMgr.getMainMgr()._matchMgr.matchItemList.Count == 3));
            app.Run("call SetMgr.sexswitchBtn_OnClick", "replies", "call MatchMgr.collectBtn_click", "replies");
            Assert.Equal("M4001", PlayerPrefs.GetString("matchcollect1"));
            // Back to women, the collection lists only the women's bookmark.
            string women = app.Run("call SetMgr.sexswitchBtn_OnClick", "replies", "call mainMgr.meBtn_OnClick", "call SetMgr.setcollectBtn_OnClick", "replies", "show");
            Assert.Contains("_matchDisPlayMgr/titleLabel: 我的收藏", women);
            Assert.Equal(new[] { "F3002" }, Cards(women, "_matchDisPlayMgr"));

            // The checkmark shows on the bookmarked card, so a tap there takes the bookmark off.
            string removed = app.Run("call MatchDisPlayMgr.backBtn_OnClick", "call SetMgr.backBtn_OnClick", "call MatchMgr.nextBtn_click",
                "call MatchMgr.collectBtn_click", "replies", "call mainMgr.meBtn_OnClick", "call SetMgr.setcollectBtn_OnClick", "show");
            // The second tap removed the bookmark, so the collection is empty. Only the women's
            // key is cleared, to an empty string.
            Assert.Contains("_toastMgr/mainLabel: 收藏数据为空！", removed);
            Assert.Equal("", PlayerPrefs.GetString("matchcollect0"));
            Assert.Equal("M4001", PlayerPrefs.GetString("matchcollect1"));
            Assert.Contains("\"fcollect_match\":\"\",\"mcollect_match\":\"M4001\",\"platform\":\"android\",\"version\":\"5.2.12\"}", Records(app));
        }
    }

    [Fact]
    public void N16_APhotoSearchShowsTheOutfitsScoringAtLeastTheConfigsLimitBestFirst()
    {
        using (AppSession app = Consented())
        {
            LogIn(app);
            // The search service scores this picture F3003 0.66, F3001 0.55, F3002 0.47; the config's limit is 0.5.
            Engine.CameraImagePath = Path.Combine(app.Data, "photo.png");
            File.WriteAllBytes(Engine.CameraImagePath, ServerStandIn.Files.Png(320, 480, 0, 80, 80));
            Assert.Contains("[AISearchMgr]", app.Run("call MatchMgr.aisearchBtn_OnClick", "wait 0.5", "show"));
            app.Run("call AISearchMgr.takeBtn_OnClick");
            // Polled until the search result opens the display.
            Assert.True(app.Until(() => MatchDisPlayMgr.IsShow));
            string found = app.Run("replies", "show");
            // Cleared before the assertions, so a failing assertion leaves no image path for later
            // facts.
            Engine.CameraImagePath = null;
            Assert.Contains("_matchDisPlayMgr/titleLabel: 专属推荐", found);
            // Best first: F3003 (0.66) before F3001 (0.55). F3002 (0.47) is below the 0.5 limit
            // and is left out.
            Assert.Equal(new[] { "F3003", "F3001" }, Cards(found, "_matchDisPlayMgr"));
            Assert.DoesNotContain("[AISearchMgr]", found);
            app.Run("call MatchDisPlayMgr.backBtn_OnClick");
            // A search reply with no results matches no outfit.
            Assert.False(new GameObject().AddComponent<matchtakeMgr>().getSearch(new DeSearchClass()));
        }
    }

    [Fact]
    public void N17_AQRCodeNamingAClothOpensItsDetailFromTheOutfitScreen()
    {
        using (AppSession app = Consented())
        {
            Engine.CameraImagePath = Path.Combine(app.Data, "qr.png");
            // The QR code encodes a buy URL for W1004 as a 200x200 module matrix.
            File.WriteAllBytes(Engine.CameraImagePath, Png(new QRCodeWriter().encode(app.Server.Base + "/app/pcbuy.html?goods_id=W1004&gd=1", BarcodeFormat.QR_CODE, 200, 200)));
            app.Run("call MatchMgr.scanBtn_OnClick");
            // Polled until the scanned cloth's detail is shown.
            Assert.True(app.Until(() => FindObjMgr.getConstantMgr()._goodsDetailSelf.gameObject.activeSelf));
            string detail = app.Run("replies", "show");
            Engine.CameraImagePath = null;
            Assert.Contains("_goodsDetailSelf/IDLabel: W1004", detail);
            // The detail opens over the goods screen, and the outfit screen is closed.
            Assert.Contains("[GoodsMgr]", detail);
            Assert.DoesNotContain("[MatchMgr]", detail);
        }
    }

    /// <summary>A black-on-white PNG (8-bit grey) of the code's modules.</summary>
    static byte[] Png(BitMatrix code)
    {
        MemoryStream raw = new MemoryStream();
        // leaveOpen is true, so raw stays readable after disposing the ZLibStream flushes the
        // compressed rows into it.
        using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
        {
            for (int y = 0; y < code.Height; y++)
            {
                // Every row begins with filter byte 0, meaning no filtering.
                z.WriteByte(0);
                for (int x = 0; x < code.Width; x++)
                {
                    // A set module becomes 0 (black) and an unset one 255 (white), one grey byte
                    // per pixel.
                    z.WriteByte(code[x, y] ? (byte)0 : (byte)255);
                }
            }
        }
        MemoryStream file = new MemoryStream();
        // Every PNG file begins with this fixed eight-byte signature.
        file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        // IHDR data: width and height as four big-endian bytes whose top two are always zero (200
        // gives 0, 0, 0, 200). Then bit depth 8, colour type 0 (greyscale), and zero compression,
        // filter and interlace.
        byte[] head = { 0, 0, (byte)(code.Width >> 8), (byte)code.Width, 0, 0, (byte)(code.Height >> 8), (byte)code.Height, 8, 0, 0, 0, 0 };
        // Each chunk is written as its length, its type and data, then its CRC.
        foreach ((string kind, byte[] data) in new[] { ("IHDR", head), ("IDAT", raw.ToArray()), ("IEND", new byte[0]) })
        {
            byte[] body = Encoding.ASCII.GetBytes(kind).Concat(data).ToArray();
            // PNG's CRC-32 runs bit by bit over the type and data, with the reflected polynomial,
            // starting from all ones and inverted at the end.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    // -(int)(crc & 1) is all ones when the low bit is 1 and zero otherwise, so the
                    // polynomial is applied only when a 1 is shifted out.
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            crc = ~crc;
            // The big-endian length counts the data only, not the type or CRC. IEND's is four zero
            // bytes.
            file.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            file.Write(body);
            file.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
        return file.ToArray();
    }
}
