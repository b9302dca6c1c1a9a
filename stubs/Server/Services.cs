// Stand-in for the app's servers: the record calls (PhpElravexApi's funtypes) and the image-search, photo-measuring and face services.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace ServerStandIn;

public class Services
{
    static readonly string[] records = { "SignIn", "FirstSignIn", "ClothScan", "MatchScan", "BuyRecord", "MatchCollectRecord", "FitRecord", "BodyRecord", "BodyDataRecord", "FitShare", "MatchShare", "Match4D", "ErrorRecord", "FaceGen" };

    readonly Catalogue catalogue;
    readonly string log;

    public Services(Catalogue catalogue, string log)
    {
        this.catalogue = catalogue;
        this.log = log;
    }

    /// <summary>
    /// Records go to the log, one line each: time, funtype, value.
    /// </summary>
    public string Answer(string funtype, string value)
    {
        if (records.Contains(funtype))
        {
            lock (this)
            {
                File.AppendAllText(log, DateTime.UtcNow.ToString("s") + "\t" + funtype + "\t" + value + "\n");
            }
            return Catalogue.Write(new JsonObject { ["code"] = "1", ["msg"] = string.Empty });
        }
        Console.WriteLine("unknown funtype " + funtype + ": " + value);
        return Catalogue.Write(new JsonObject { ["code"] = "0", ["msg"] = "unknown funtype " + funtype });
    }

    /// <summary>
    /// POSTs without funtype, by path: the image search (AISearchMgr), the photo measuring
    /// (AiDetectLoadMgr), both with the picture in the field image, and the face detector that
    /// bodytakeMgr asks for the sex of a photo.
    /// </summary>
    public Reply AnswerPath(string path, Form form)
    {
        if (path.EndsWith("/aiapi/image_search"))
        {
            return Reply.Json(imageSearch(form.GetBytes("image") ?? new byte[0], form.Get("sex") ?? string.Empty));
        }
        if (path.EndsWith("/aiapi/body_analysis"))
        {
            return Reply.Json(Catalogue.Write(bodyDetect(form.GetBytes("image") ?? new byte[0])));
        }
        if (path.EndsWith("/facepp/v3/detect"))
        {
            byte[] image = form.GetBytes("image_file") ?? new byte[0];
            // The stand-in tells the sex from the picture's digest.
            string gender = SHA256.HashData(image)[0] % 2 == 0 ? "Female" : "Male";
            JsonObject face = new JsonObject { ["attributes"] = new JsonObject { ["gender"] = new JsonObject { ["value"] = gender } } };
            return Reply.Json(Catalogue.Write(new JsonObject { ["faces"] = new JsonArray(face) }));
        }
        return Reply.NotFound();
    }

    /// <summary>
    /// Every outfit of that sex, scored from 0.40 to 0.95 by a digest of the picture and the
    /// outfit's ids, best first; brief is match_ids.
    /// </summary>
    string imageSearch(byte[] image, string sex)
    {
        JsonArray result = new JsonArray();
        var scored = catalogue.Outfits.Select(o => o.AsObject())
            .Where(o => sex == string.Empty || Catalogue.str(o, "sex") == sex)
            .Select(o =>
            {
                string ids = Catalogue.str(o, "match_ids");
                byte[] h = SHA256.HashData(image.Concat(Encoding.UTF8.GetBytes(ids)).ToArray());
                return (ids, score: 0.40f + 0.55f * BitConverter.ToUInt16(h, 0) / 65535f);
            })
            .OrderByDescending(s => s.score);
        foreach (var s in scored)
        {
            result.Add(new JsonObject { ["score"] = MathF.Round(s.score, 3), ["brief"] = s.ids });
        }
        return Catalogue.Write(new JsonObject { ["code"] = "1", ["result"] = result });
    }

    /// <summary>
    /// One person standing in the middle of the picture, 85% of its height, with the body points
    /// placed by common proportions (fractions of the height from the top of the head).
    /// </summary>
    static JsonObject bodyDetect(byte[] image)
    {
        (int w, int h) = Files.ImageSize(image);
        if (w == 0 || h == 0)
        {
            return new JsonObject { ["person_num"] = 0, ["person_info"] = new JsonArray(), ["log_id"] = "0" };
        }
        float height = h * 0.85f, top = h * 0.075f, cx = w / 2f;
        JsonObject parts = new JsonObject();
        // name, x offset (in heights, left of the body is negative), y (in heights)
        (string, float, float)[] points =
        {
            ("top_head", 0, 0), ("nose", 0, 0.07f), ("left_eye", -0.02f, 0.055f), ("right_eye", 0.02f, 0.055f),
            ("left_ear", -0.045f, 0.06f), ("right_ear", 0.045f, 0.06f), ("left_mouth_corner", -0.015f, 0.095f), ("right_mouth_corner", 0.015f, 0.095f),
            ("neck", 0, 0.15f), ("left_shoulder", -0.12f, 0.18f), ("right_shoulder", 0.12f, 0.18f),
            ("left_elbow", -0.15f, 0.33f), ("right_elbow", 0.15f, 0.33f), ("left_wrist", -0.16f, 0.46f), ("right_wrist", 0.16f, 0.46f),
            ("left_hip", -0.08f, 0.52f), ("right_hip", 0.08f, 0.52f), ("left_knee", -0.08f, 0.74f), ("right_knee", 0.08f, 0.74f),
            ("left_ankle", -0.08f, 0.96f), ("right_ankle", 0.08f, 0.96f),
        };
        foreach ((string name, float dx, float dy) in points)
        {
            parts[name] = new JsonObject { ["x"] = cx + dx * height, ["y"] = top + dy * height, ["score"] = 0.9f };
        }
        JsonObject location = new JsonObject { ["left"] = cx - 0.2f * height, ["top"] = top, ["width"] = 0.4f * height, ["height"] = height, ["score"] = 0.99f };
        JsonObject person = new JsonObject { ["body_parts"] = parts, ["location"] = location };
        return new JsonObject { ["person_num"] = 1, ["person_info"] = new JsonArray(person), ["log_id"] = Convert.ToHexString(SHA256.HashData(image), 0, 8) };
    }
}
