// Stand-in for the Facebook SDK and its game server: one local user signs in, and the app's
// scores are kept in a JSON file in the data folder. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Facebook;
using Facebook.MiniJSON;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class Util
    {
        public static string GetPictureURL(string id, int? width, int? height)
        {
            string size = (width != null ? "width=" + width + "&" : "") + (height != null ? "height=" + height + "&" : "");
            return "/" + id + "/picture?" + size + "redirect=false";
        }

        public static string DeserializePictureURLString(string json)
        {
            var root = (Dictionary<string, object>)Json.Deserialize(json);
            var data = (Dictionary<string, object>)root["data"];
            return (string)data["url"];
        }

        public static void LogError(string message)
        {
            Console.WriteLine("[FB] Error: " + message);
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// A null string throws here, where MiniJSON's Deserialize returns null.
        /// </summary>
        public static object Deserialize(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return ToObject(doc.RootElement);
            }
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    internal FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}

public static class FB
{
    private const string LocalId = "1";
    private const string LocalName = "You";

    private class Entry
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long Score { get; set; }
    }

    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get { return IsLoggedIn ? LocalId : ""; } }

    private static string DataFile(string name)
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, name);
    }

    public static void Init(InitDelegate onInitComplete)
    {
        UnityEngine.Engine.NextFrame(() =>
        {
            IsInitialized = true;
            // A sign-in from an earlier start is remembered, as a real SDK keeps its token.
            IsLoggedIn = File.Exists(DataFile("fb_login.json"));
            Console.WriteLine("[FB] Initialized, signed in: " + IsLoggedIn);
            if (onInitComplete != null)
                onInitComplete();
        });
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        // Sign-in always succeeds and is remembered in fb_login.json. No dialog is shown and it
        // cannot be cancelled, unlike the real SDK.
        UnityEngine.Engine.NextFrame(() =>
        {
            string text = "{\"user_id\":\"" + LocalId + "\",\"is_logged_in\":true}";
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            File.WriteAllText(DataFile("fb_login.json"), text);
            IsLoggedIn = true;
            Console.WriteLine("[FB] Signed in as " + LocalName + " (" + scope + ")");
            if (callback != null)
                callback(new FBResult(text));
        });
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        Console.WriteLine("[FB] API " + method + " " + query);
        UnityEngine.Engine.NextFrame(() =>
        {
            FBResult result = Answer(query, method, formData);
            if (callback != null)
                callback(result);
        });
    }

    public static void Feed(string link = "", string linkName = "", string linkCaption = "")
    {
        // This only prints, where the real SDK opens a feed dialog.
        Console.WriteLine("[FB] Feed post: " + linkName + " | " + linkCaption + " | " + link);
    }

    private static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
    {
        if (!IsLoggedIn)
            return new FBResult("", "Not signed in");

        if (query == "/app/scores" && method == HttpMethod.GET)
        {
            var data = LoadScores().OrderByDescending(e => e.Score)
                .Select(e => new { user = new { id = e.Id, name = e.Name }, score = e.Score });
            return new FBResult(JsonSerializer.Serialize(new { data = data }));
        }

        long score;
        if (query == "/me/scores" && method == HttpMethod.POST
            && formData != null && formData.ContainsKey("score") && long.TryParse(formData["score"], out score))
        {
            List<Entry> scores = LoadScores();
            Entry me = scores.Find(e => e.Id == LocalId);
            if (me == null)
            {
                me = new Entry { Id = LocalId, Name = LocalName };
                scores.Add(me);
            }
            me.Score = score;
            Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
            File.WriteAllText(DataFile("fb_scores.json"), JsonSerializer.Serialize(scores, Options));
            return new FBResult("true");
        }

        Match picture = Regex.Match(query, @"^/([^/?]+)/picture(\?|$)");
        if (picture.Success && method == HttpMethod.GET)
            return new FBResult("{\"data\":{\"url\":\"https://picture.example/" + picture.Groups[1].Value + ".png\"}}");

        // Any query other than reading or posting scores or reading a picture fails with this
        // error, while the Graph API would answer it.
        return new FBResult("", "Unknown query: " + method + " " + query);
    }

    private static List<Entry> LoadScores()
    {
        string path = DataFile("fb_scores.json");
        if (!File.Exists(path))
            return new List<Entry>();
        return JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(path), Options);
    }
}
