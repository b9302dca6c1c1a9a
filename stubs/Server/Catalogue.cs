// Stand-in for the app's servers: the config and the catalogue calls (NordedexApi's funtypes), from catalogue.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace ServerStandIn;

public class Catalogue
{
    public const int PageSize = 20;
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    // Keys of catalogue.json that only the server reads; they are left out of the replies.
    static readonly string[] serverOnly = { "tags", "pieces", "models", "logic" };

    readonly JsonObject root;
    readonly string baseUrl;
    readonly int port;
    readonly object sync = new object();

    public Catalogue(string file, string baseUrl, int port)
    {
        this.baseUrl = baseUrl;
        this.port = port;
        root = JsonNode.Parse(File.ReadAllText(file)).AsObject();
    }

    public string Yan
    {
        get { return (string)root["config"]["yan"]; }
    }

    public JsonArray Outfits
    {
        get { return root["outfits"].AsArray(); }
    }

    public JsonObject AppCate
    {
        get { return root["appCate"].AsObject(); }
    }

    public static string Write(JsonNode node)
    {
        return node.ToJsonString(options);
    }

    /// <summary>
    /// The reply to a catalogue funtype, or null when funtype is not one.
    /// </summary>
    public string Answer(string funtype, JsonObject a)
    {
        lock (sync)
        {
            switch (funtype)
            {
                case "getConfig":
                    return Write(config());
                case "clothesData":
                case "clothesDataforserver":
                    return list(1, page(clothes(str(a, "sex")).Where(c => hasTag(c, str(a, "tagid"))), a, PageSize));
                case "Search":
                    return list(1, page(clothes(str(a, "sex")).Where(c => matches(c, str(a, "key"))), a, PageSize));
                case "clothesType":
                    return Write(AppCate);
                case "getSkuInfo":
                    return sku(str(a, "itemno"));
                case "GoodsInfo":
                    return goodsInfo(str(a, "cloth_id"));
                case "getFirstClothMatch":
                    return list(1, outfits(str(a, "sex")).Take(PageSize).Select(o => outfit(o, true)));
                case "matchData":
                    int size = a["pagesize"] != null ? (int)a["pagesize"] : PageSize;
                    return list(1, page(outfits(str(a, "sex")), a, size).Select(o => outfit(o, false)));
                case "getMatchData":
                    return list(1, outfits(null).Where(o => str(o, "match_ids") == str(a, "match_ids")).Select(o => outfit(o, true)));
                case "getMatchDataByIds":
                    return list(1, byIds(str(a, "ids")).Select(o => outfit(o, false)));
                case "getmatchsByitemno":
                    List<JsonNode> found = outfits(str(a, "sex")).Where(o => pieces(o, "pieces").Contains(str(a, "itemno"))).Select(o => outfit(o, false)).ToList();
                    return list(1, found, found.Count == 0 ? "该商品暂无搭配" : string.Empty);
                case "getBgInfo":
                    // A background with a picture of its own (imgurl) has it on this server.
                    return list("1", items("backgrounds", null).Select(b => JsonNode.Parse(b.ToJsonString().Replace("{base}", baseUrl))));
                case "getShoesInfo":
                    return list("1", items("shoes", str(a, "sex")));
                case "getHeadMapInfo":
                    return list("1", items("heads", str(a, "sex")));
                case "getPdByProductCodeSix":
                    JsonObject cloth = find(str(a, "itemno"));
                    if (cloth == null)
                    {
                        return Write(new JsonObject { ["code"] = "0", ["msg"] = "no such item" });
                    }
                    // The shop's own price (shopprice where the shop has changed it), which updateprice copies into the catalogue.
                    string shopprice = str(cloth, "shopprice") != string.Empty ? str(cloth, "shopprice") : str(cloth, "price");
                    return Write(new JsonObject { ["code"] = "1", ["data"] = new JsonArray(new JsonObject { ["itemno"] = str(cloth, "itemno"), ["price"] = float.Parse(shopprice) }) });
                case "updateprice":
                    JsonObject item = find(str(a, "itemno"));
                    if (item == null)
                    {
                        return Write(new JsonObject { ["code"] = "0", ["msg"] = "no such item" });
                    }
                    item["price"] = str(a, "price");
                    return Write(new JsonObject { ["code"] = "1", ["msg"] = string.Empty });
            }
        }
        return null;
    }

    /// <summary>
    /// The config: every address points back at this server; the rest comes from catalogue.json,
    /// where {base} stands for this server's address.
    /// </summary>
    JsonObject config()
    {
        JsonObject c = JsonNode.Parse(root["config"].ToJsonString().Replace("{base}", baseUrl)).AsObject();
        c["code"] = "1";
        c["faceip"] = new JsonArray("127.0.0.1");
        c["faceport"] = port + 2;
        c["webip"] = new JsonArray("127.0.0.1");
        c["webport"] = port + 1;
        c["domain"] = baseUrl;
        c["url_data"] = baseUrl + "/assets/nordedex4d/";
        c["url_assets"] = baseUrl + "/assets/nordedex4d/";
        c["url_objdown"] = baseUrl + "/download/temp2020/";
        c["uploadurl"] = baseUrl + "/";
        c["imguploadurl"] = baseUrl + "/upload/";
        c["downloadurl"] = baseUrl + "/snapshot/";
        c["uposturl"] = baseUrl + "/dataapi/nordedex";
        c["mposturl"] = baseUrl + "/dataapi/ios";
        c["ytfposturl"] = baseUrl + "/dataapi/ytf";
        c["acpfurl"] = baseUrl + "/api/nordedex.php";
        return c;
    }

    /// <summary>
    /// The older screens' cloth list (Global.parseClothData): a menu of the categories for each
    /// sex and one cloth element for each cloth, its logic and asset version as "key:value|..."
    /// and its material as the seven '$'-joined fields cloth_attribute.getMaterial reads.
    /// </summary>
    public string ClothXml()
    {
        // A size with no body limit fits every body: min,max of height, abdomen, breast, hip, leg, shoulder, leg width.
        const string OpenLimit = "0,999,0,999,0,999,0,999,0,999,0,999,0,999";
        XElement root = new XElement("clothdata");
        foreach (string sex in new[] { "female", "male" })
        {
            root.Add(new XElement("menu", new XAttribute("sex", sex),
                smallClasses(sex).Select(c => new XElement("type", new XAttribute("id", str(c, "id")), new XAttribute("name", str(c, "cateName"))))));
        }
        lock (sync)
        {
            foreach (JsonObject c in clothes(null))
            {
                List<string> tags = pieces(c, "tags");
                JsonObject cate = smallClasses(str(c, "sex")).FirstOrDefault(k => tags.Contains(str(k, "id")));
                JsonArray sizes = c["clothesSizeList"].AsArray();
                root.Add(new XElement("cloth",
                    new XAttribute("sex", str(c, "sex")), new XAttribute("cloth_id", str(c, "itemno")), new XAttribute("alats_id", str(c, "itemno")),
                    new XAttribute("clothtype", cate == null ? string.Empty : str(cate, "cateName")), new XAttribute("detailtex", str(c, "itemno") + "_dt"),
                    new XAttribute("label", str(c, "name")), new XAttribute("http", baseUrl + "/app/pcbuy.html?goods_id=" + str(c, "itemno")), new XAttribute("logic", str(c, "logic")),
                    new XAttribute("assetversion", "assetversion:" + str(c, "assetversion")), new XAttribute("color", "0"), new XAttribute("server", "1"),
                    new XAttribute("price", str(c, "sellStatus") == "onsale" ? str(c, "price") : "0"), new XAttribute("bodylimit", string.Join("$", sizes.Select(z => str(z.AsObject(), "bodylimit") == string.Empty ? OpenLimit : str(z.AsObject(), "bodylimit")))),
                    new XAttribute("size", string.Join(",", sizes.Select(z => str(z.AsObject(), "size")))),
                    new XAttribute("sizedesc", string.Join(",", sizes.Select(z => str(z.AsObject(), "sizedesc")))),
                    new XAttribute("material", "255,255,255$240,240,240$128,128,128$1$0.5$0.2$1"), new XAttribute("tags", string.Join(",", tags)), new XAttribute("marks", string.Empty),
                    new XAttribute("display", string.Empty)));
            }
        }
        return root.ToString();
    }

    /// <summary>
    /// The older screens' outfit list (Global.parseMatchData): one line an outfit, named as the older
    /// screens name an outfit, by its clothes: sex|clothes to buy joined by _|clothes worn joined by
    /// _|pose|colours (the first, 01)||assetversion:version|where each cloth sits on the picture (x,y
    /// fractions joined by _), and each pose's model version.
    /// </summary>
    public string MatchXml()
    {
        XElement root = new XElement("matchdata");
        lock (sync)
        {
            foreach (JsonObject o in outfits(null))
            {
                List<string> p = pieces(o, "pieces");
                root.Add(new XElement("match", string.Join("|", str(o, "sex"), string.Join("_", p), string.Join("_", pieces(o, "models")), str(o, "action"), string.Join("_", p.Select(x => "01")), string.Empty, "assetversion:" + str(o, "assetversion"),
                    string.Join("_", p.Select((x, i) => FormattableString.Invariant($"0.5,{0.25 + 0.5 * i / p.Count:0.##}"))))));
            }
            foreach (var pose in outfits(null).Select(o => (sex: str(o, "sex") == "male" ? "1" : "0", pose: str(o, "action"), version: str(o, "assetversion"))).Distinct())
            {
                root.Add(new XElement("human", new XAttribute("sex", pose.sex), new XAttribute("pose", pose.pose), new XAttribute("version", pose.version)));
            }
        }
        return root.ToString();
    }

    /// <summary>
    /// How many colours the cloth comes in; 0 when there is no such cloth.
    /// </summary>
    public int ColourCount(string itemno)
    {
        lock (sync)
        {
            JsonObject c = find(itemno);
            return c == null ? 0 : c["clothesColorList"].AsArray().Count;
        }
    }

    /// <summary>
    /// Whether an entry of the list key (clothes, outfits, heads, shoes, backgrounds) holds value in
    /// one of the fields; a cloth's colour (its own itemno) counts as the cloth.
    /// </summary>
    public bool Has(string key, string value, params string[] fields)
    {
        lock (sync)
        {
            return items(key, null).Any(o => fields.Any(f => str(o, f) == value)
                || key == "clothes" && o["clothesColorList"].AsArray().Any(c => str(c.AsObject(), "itemno") == value));
        }
    }

    /// <summary>
    /// The config's notice picture (notice_url), on this server.
    /// </summary>
    public string Notice
    {
        get { return str(config(), "notice_url"); }
    }

    IEnumerable<JsonObject> smallClasses(string sex)
    {
        return AppCate[sex].AsArray().SelectMany(l => l["sortClass"].AsArray()).Select(n => n.AsObject());
    }

    IEnumerable<JsonObject> items(string key, string sex)
    {
        return root[key].AsArray().Select(n => n.AsObject()).Where(o => sex == null || str(o, "sex") == sex);
    }

    IEnumerable<JsonObject> clothes(string sex)
    {
        return items("clothes", string.IsNullOrEmpty(sex) ? null : sex);
    }

    IEnumerable<JsonObject> outfits(string sex)
    {
        return items("outfits", string.IsNullOrEmpty(sex) ? null : sex);
    }

    JsonObject find(string itemno)
    {
        return items("clothes", null).FirstOrDefault(c => str(c, "itemno") == itemno);
    }

    /// <summary>
    /// tagid is one small class's ids, comma-separated; "0" or empty is every tag.
    /// </summary>
    static bool hasTag(JsonObject cloth, string tagid)
    {
        if (string.IsNullOrEmpty(tagid) || tagid == "0")
        {
            return true;
        }
        string[] want = tagid.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return pieces(cloth, "tags").Any(t => want.Contains(t));
    }

    static bool matches(JsonObject cloth, string key)
    {
        key = (key ?? string.Empty).Trim();
        foreach (string field in new[] { "name", "shortname", "itemno" })
        {
            if (str(cloth, field).Contains(key, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    static IEnumerable<JsonObject> page(IEnumerable<JsonObject> all, JsonObject a, int size)
    {
        int n = a["page"] != null ? Math.Max(1, (int)a["page"]) : 1;
        return all.Skip((n - 1) * size).Take(size);
    }

    /// <summary>
    /// An outfit as the app reads it; with pieces, its match_clothesList (the clothes to buy) and
    /// models_clothesList (the clothes put on the model) are filled from the clothes.
    /// </summary>
    JsonNode outfit(JsonObject o, bool withPieces)
    {
        JsonObject copy = strip(o);
        copy["match_clothesList"] = new JsonArray(withPieces ? pieces(o, "pieces").Select(find).Where(c => c != null).Select(strip).ToArray() : new JsonNode[0]);
        copy["models_clothesList"] = new JsonArray(withPieces ? pieces(o, "models").Select(find).Where(c => c != null).Select(strip).ToArray() : new JsonNode[0]);
        copy["ishaveload"] = withPieces ? 1 : 0;
        return copy;
    }

    IEnumerable<JsonObject> byIds(string ids)
    {
        List<string> wanted = new List<string>();
        try
        {
            wanted = JsonNode.Parse(ids)["matchidsData"].AsArray().Select(n => (string)n).ToList();
        }
        catch (Exception)
        {
        }
        return wanted.Select(id => outfits(null).FirstOrDefault(o => str(o, "match_ids") == id)).Where(o => o != null);
    }

    /// <summary>
    /// One entry for each colour and size of a cloth, with its price.
    /// </summary>
    string sku(string itemno)
    {
        JsonObject cloth = find(itemno);
        if (cloth == null)
        {
            return Write(new JsonObject { ["code"] = "0", ["msg"] = "no such item" });
        }
        JsonArray data = new JsonArray();
        foreach (JsonNode color in cloth["clothesColorList"].AsArray())
        {
            foreach (JsonNode size in cloth["clothesSizeList"].AsArray())
            {
                data.Add(new JsonObject
                {
                    ["itemno"] = str(color.AsObject(), "itemno"),
                    ["color"] = str(color.AsObject(), "color"),
                    ["size"] = str(size.AsObject(), "sizedesc"),
                    ["price"] = str(cloth, "price"),
                });
            }
        }
        return Write(new JsonObject { ["code"] = "1", ["data"] = data });
    }

    /// <summary>
    /// The shop's page of a cloth for the older screens (PhpElravexApi.GoodsInfo): its title, shop
    /// price, sale state and shop address, its words its small classes' names joined by '|'.
    /// </summary>
    string goodsInfo(string itemno)
    {
        JsonObject cloth = find(itemno);
        if (cloth == null)
        {
            return Write(new JsonObject { ["code"] = "0", ["msg"] = "no such item" });
        }
        List<string> tags = pieces(cloth, "tags");
        return Write(new JsonObject
        {
            ["code"] = "1",
            ["msg"] = string.Empty,
            ["title"] = str(cloth, "name"),
            ["price"] = str(cloth, "shopprice") != string.Empty ? str(cloth, "shopprice") : str(cloth, "price"),
            ["approve_status"] = str(cloth, "sellStatus"),
            ["url"] = str(cloth, "url") != string.Empty ? str(cloth, "url") : baseUrl + "/app/pcbuy.html?goods_id=" + itemno,
            ["word"] = string.Join("|", smallClasses(str(cloth, "sex")).Where(k => tags.Contains(str(k, "id"))).Select(k => str(k, "cateName"))),
        });
    }

    static JsonObject strip(JsonObject o)
    {
        JsonObject copy = o.DeepClone().AsObject();
        foreach (string key in serverOnly)
        {
            copy.Remove(key);
        }
        return copy;
    }

    static List<string> pieces(JsonObject o, string key)
    {
        JsonNode n = o[key];
        if (n is JsonArray arr)
        {
            return arr.Select(x => x.ToString()).ToList();
        }
        return (n == null ? string.Empty : n.ToString()).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    static string list(object code, IEnumerable<JsonNode> data, string msg = "")
    {
        JsonObject reply = new JsonObject
        {
            ["code"] = code is int i ? JsonValue.Create(i) : JsonValue.Create((string)code),
            ["msg"] = msg,
            ["data"] = new JsonArray(data.Select(d => d is JsonObject o && o.Parent != null ? strip(o) : d).ToArray()),
        };
        return Write(reply);
    }

    public static string str(JsonObject o, string key)
    {
        JsonNode n = o[key];
        return n == null ? string.Empty : n.ToString();
    }
}
