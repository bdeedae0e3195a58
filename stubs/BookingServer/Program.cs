// Stand-in for the salon's booking server: host, routing and the JSON envelope the app reads (Status, Message, Type, Data).
using System.Globalization;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookingServer;

public static class Program
{
    public static void Main(string[] args)
    {
        // --urls defaults to the agreed loopback address; --seed (or BOOKING_SEED) names another seed file.
        var argList = args.ToList();
        if (!argList.Any(a => a == "--urls" || a.StartsWith("--urls=")))
        {
            argList.Add("--urls");
            argList.Add("http://127.0.0.1:5080");
        }
        string seedPath = Environment.GetEnvironmentVariable("BOOKING_SEED");
        for (int i = 0; i < argList.Count; i++)
        {
            if (argList[i] == "--seed" && i + 1 < argList.Count) { seedPath = argList[i + 1]; argList.RemoveRange(i, 2); i--; }
            else if (argList[i].StartsWith("--seed=")) { seedPath = argList[i].Substring(7); argList.RemoveAt(i); i--; }
        }
        if (string.IsNullOrEmpty(seedPath))
            seedPath = Path.Combine(AppContext.BaseDirectory, "seed.json");

        var store = new Store(Path.GetFullPath(seedPath));

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = argList.ToArray(), ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole(o => { o.SingleLine = true; });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
        builder.Services.Configure<FormOptions>(o => { o.MultipartBodyLengthLimit = 20 * 1024 * 1024; });
        var app = builder.Build();

        app.MapPost("/{**path}", (Func<HttpContext, Task<IResult>>)(http => HandlePost(http, store)));
        app.MapGet("/{**path}", (HttpContext http) => HandleGet(http, store));
        app.MapGet("/", (HttpContext http) => Results.Content("Booking server stand-in for the salon app. POST endpoints as the app sends them.", "text/plain"));

        Console.WriteLine($"Booking server stand-in: seed {store.SeedPath}, client login {store.SeedClientLogin}");
        app.Run();
    }

    static async Task<IResult> HandlePost(HttpContext http, Store store)
    {
        var segments = (http.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (segments.Length == 0) return Results.NotFound();
        int n = segments.Length;
        string last = segments[n - 1];

        // Image upload: APPServices.GetImageUploadURL(clientID) posts multipart data to .../UploadImage/{clientid}
        // (or .../UploadImage?clientid=...).
        if (n >= 2 && segments[n - 2].Equals("UploadImage", StringComparison.OrdinalIgnoreCase))
            return await Uploads.Handle(http, store, Uri.UnescapeDataString(last), BaseUrl(http, segments, n - 2));
        if (last.Equals("UploadImage", StringComparison.OrdinalIgnoreCase))
            return await Uploads.Handle(http, store, http.Request.Query["clientid"].ToString(), BaseUrl(http, segments, n - 1));

        var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (http.Request.HasFormContentType)
        {
            var f = await http.Request.ReadFormAsync();
            foreach (var kv in f) form[kv.Key] = kv.Value.ToString();
        }

        // Test-only: a test's own call sets the billing stand-in paid or unpaid. Nothing in the app calls this.
        if (n >= 2 && segments[n - 2] == "_test" && last == "billing")
            return Json(Billing.TestSet(store, form));

        // The card processor's token call (Stripe's v1/tokens) that the app's card form makes before it pays.
        if (n >= 2 && segments[n - 2] == "v1" && last == "tokens")
            return Billing.CardToken(store, form);

        var ctx = new Ctx { Form = form, Store = store, Base = BaseUrl(http, segments, n - 1), Endpoint = last };
        string json;
        try
        {
            json = Api.Dispatch(ctx);
        }
        catch (ApiError e)
        {
            json = Reply.Fail(e.Message, e.Status);
        }
        catch (Exception e)
        {
            json = Reply.Fail("Server error: " + e.Message);
        }
        Console.WriteLine($"POST {last} -> {Summ(json)}");
        return Json(json);
    }

    static IResult HandleGet(HttpContext http, Store store)
    {
        var segments = (http.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < segments.Length; i++)
        {
            var s = segments[i].ToLowerInvariant();
            var rest = segments.Skip(i + 1).Select(Uri.UnescapeDataString).ToArray();
            string baseUrl = BaseUrl(http, segments, i);
            if (s == "media") return Media.Serve(store, rest);
            if (s == "checkout") return Billing.Page(http, store, baseUrl, rest);
        }
        return Results.NotFound();
    }

    /// <summary>The server's base address as the app addressed it: scheme, host and any path before the endpoint name.</summary>
    static string BaseUrl(HttpContext http, string[] segments, int count)
    {
        string prefix = string.Join("/", segments.Take(count));
        return $"{http.Request.Scheme}://{http.Request.Host}{http.Request.PathBase}/" + (prefix.Length > 0 ? prefix + "/" : "");
    }

    static IResult Json(string json) => Results.Content(json, "application/json; charset=utf-8", System.Text.Encoding.UTF8, 200);

    static string Summ(string json)
    {
        try
        {
            var j = JObject.Parse(json);
            return $"{j["Status"]}" + (string.IsNullOrEmpty((string)j["Message"]) ? "" : $" ({j["Message"]})");
        }
        catch { return json.Length > 60 ? json.Substring(0, 60) : json; }
    }
}

/// <summary>One endpoint call: the posted fields, the store and the base address for links.</summary>
public class Ctx
{
    public Dictionary<string, string> Form;
    public Store Store;
    public string Base;
    public string Endpoint;

    public string F(string name) => Form.TryGetValue(name, out var v) ? v : null;

    public string Need(string name, string message = null)
    {
        var v = F(name);
        if (string.IsNullOrWhiteSpace(v)) throw new ApiError(message ?? $"Missing {name}");
        return v.Trim();
    }

    /// <summary>A seed link that is not absolute is made absolute against this server's base address.</summary>
    public string Link(string value)
    {
        if (string.IsNullOrEmpty(value)) return value ?? "";
        if (value.StartsWith("http://") || value.StartsWith("https://") || value.Contains(':')) return value;
        return Base + value.TrimStart('/');
    }
}

public class ApiError : Exception
{
    public string Status;
    public ApiError(string message, string status = "Error") : base(message) { Status = status; }
}

/// <summary>The envelope every answer carries; Type is 0 for success and 1 otherwise.</summary>
public static class Reply
{
    public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Culture = CultureInfo.InvariantCulture };

    public static string Ok(object data, string message = "Success", string status = "Success") =>
        JsonConvert.SerializeObject(new { Status = status, Message = message, Type = 0, Data = data }, Settings);

    public static string Fail(string message, string status = "Error") =>
        JsonConvert.SerializeObject(new { Status = status, Message = message, Type = 1, Data = (object)null }, Settings);
}
