// Stand-in for the GalteVio backend: start-up, routing helpers, request reading and the MBase envelope.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GalteVio.Server;

public static class ServerApp
{
    /// <summary>Builds and starts a server with a fresh store; the bound address is in app.Urls.</summary>
    public static WebApplication Start(string url = "http://127.0.0.1:0", string seedPath = null)
    {
        var b = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        b.Logging.ClearProviders();
        b.WebHost.UseUrls(url);
        var app = b.Build();
        var api = new Api(app, Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
        Accounts.Map(api); TruePoints.Map(api); Tracking.Map(api); Journeys.Map(api); Act.Map(api);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        var i = Array.IndexOf(args, "--urls");
        var url = i >= 0 && i + 1 < args.Length ? args[i + 1]
            : args.FirstOrDefault(a => a.StartsWith("--urls="))?.Substring(7) ?? "http://127.0.0.1:5080";
        var app = ServerApp.Start(url);
        Console.WriteLine("GalteVio server listening on " + string.Join(", ", app.Urls));
        app.WaitForShutdown();
    }
}

/// <summary>One request: its JSON body read case-insensitively, and the host it came to.</summary>
public class Ctx
{
    public JsonNode Body;
    public HttpContext Http;
    public Store St;
    public string Base => $"{Http.Request.Scheme}://{Http.Request.Host}";
    JsonNode N(string n) => Body is JsonObject o ? o[n] : null;
    public string S(string n) => N(n) is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;
    public double? D(string n) => N(n) is JsonValue v && v.TryGetValue<double>(out var d) ? d : double.TryParse(S(n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var p) ? p : null;
    public int? I(string n) => D(n) is double d ? (int)d : null;
    public bool? B(string n) => N(n) is JsonValue v && v.TryGetValue<bool>(out var b) ? b : null;
    public DateTime? T(string n) => N(n) is JsonValue v && v.TryGetValue<DateTimeOffset>(out var t) ? t.DateTime : DateTime.TryParse(S(n), out var p) ? p : null;
    public List<string> L(string n) => N(n) is JsonArray a ? a.Select(x => x is JsonValue v && v.TryGetValue<string>(out var s) ? s : x?.ToJsonString()).ToList() : new List<string>();
    public List<int> LI(string n) => N(n) is JsonArray a ? a.Where(x => x is JsonValue).Select(x => (int)x.GetValue<double>()).ToList() : new List<int>();
    public JsonArray A(string n) => N(n) as JsonArray ?? new JsonArray();
    /// <summary>Tag ids of list n, normalised (trimmed, upper case, distinct); the spelling sent is kept for messages.</summary>
    public List<string> Ids(string n) => L(n).Select(Id).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
    public string Id(string raw) { var id = Store.Norm(raw); if (!string.IsNullOrEmpty(id)) Sent.TryAdd(id, raw.Trim()); return id; }
    public readonly Dictionary<string, string> Sent = new();
    /// <summary>The user named by field n, or null when unknown or deleted.</summary>
    public User U(string n) => St.UserById(S(n));
}

public class Api
{
    public static readonly JsonSerializerOptions Json = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly JsonNodeOptions NodeOpts = new() { PropertyNameCaseInsensitive = true };
    public readonly WebApplication App;
    public readonly Store St;
    public Api(WebApplication app, Store st) { App = app; St = st; }

    /// <summary>Maps a JSON POST route; the handler runs under the store's lock and its result is written as JSON.</summary>
    public void Post(string route, Func<Ctx, object> h) => App.MapPost(route, async (HttpContext http) =>
    {
        var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
        JsonNode body = null;
        try { body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, NodeOpts); } catch (JsonException) { }
        return Write(Run(new Ctx { Body = body, Http = http, St = St }, h));
    });

    public object Run(Ctx c, Func<Ctx, object> h)
    {
        try { lock (St) return h(c); }
        catch (Exception e) { return Fail("Lỗi máy chủ: " + e.Message, code: 500); }
    }
    public static IResult Write(object r) => Results.Text(JsonSerializer.Serialize(r, Json), "application/json; charset=utf-8");

    /// <summary>The MBase envelope, success; dataName is the model's own spelling ("data" or "Data").</summary>
    public static Dictionary<string, object> Ok(string dataName = null, object data = null, string message = "Thành công")
    {
        var d = new Dictionary<string, object> { ["code"] = 200, ["success"] = true, ["isSuccess"] = true, ["message"] = message, ["ErrorTagsUnit"] = null, ["ErrorTagsBox"] = null };
        if (dataName != null) d[dataName] = data;
        return d;
    }

    /// <summary>The MBase envelope, refused, with an optional data member (some callers read it unchecked).</summary>
    public static Dictionary<string, object> Fail(string message, string dataName = null, object data = null, int code = 400)
    {
        var d = Ok(dataName, data, message);
        d["code"] = code; d["success"] = false; d["isSuccess"] = false;
        return d;
    }

    /// <summary>Refusal naming tags: the rejected ids go inside the last [...] of the message (what GetListOfTagRFID reads),
    /// item tags also in ErrorTagsUnit, a parent tag in ErrorTagsBox.</summary>
    public static Dictionary<string, object> FailTags(Ctx c, Dictionary<string, string> bad, string parent = null)
    {
        string orig(string id) => c.Sent.GetValueOrDefault(id, id);
        var d = Fail(string.Join("; ", bad.Values.Distinct()) + ": [" + string.Join(", ", bad.Keys.Select(orig)) + "]");
        d["ErrorTagsUnit"] = bad.Keys.Where(x => x != parent).Select(orig).ToList();
        if (parent != null && bad.ContainsKey(parent)) d["ErrorTagsBox"] = new List<string> { orig(parent) };
        return d;
    }
}
