// Stand-in for the salon's booking server: images (seed pictures drawn as plain PNGs, uploaded client photos kept in memory), the shop page and text pages.
using System.IO.Compression;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;

namespace BookingServer;

public static class Uploads
{
    /// <summary>
    /// The app posts multipart data whose part is marked "attachment" (so ASP.NET's form reader would skip it); the parts
    /// are read here directly. The first part with content is kept as the client's photo and its link answered.
    /// </summary>
    public static async Task<IResult> Handle(HttpContext http, Store store, string clientId, string baseUrl)
    {
        string json;
        try
        {
            if (!MediaTypeHeaderValue.TryParse(http.Request.ContentType, out var mt) || !mt.MediaType.Equals("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                throw new ApiError("The image must be sent as multipart form data");
            var boundary = HeaderUtilities.RemoveQuotes(mt.Boundary).Value;
            if (string.IsNullOrEmpty(boundary)) throw new ApiError("The multipart boundary is missing");
            var reader = new MultipartReader(boundary, http.Request.Body);
            string fileName = null;
            byte[] bytes = null;
            MultipartSection section;
            while ((section = await reader.ReadNextSectionAsync()) != null)
            {
                using var ms = new MemoryStream();
                await section.Body.CopyToAsync(ms);
                if (ms.Length == 0) continue;
                bytes = ms.ToArray();
                if (ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var cd))
                    fileName = HeaderUtilities.RemoveQuotes(cd.FileName).Value ?? HeaderUtilities.RemoveQuotes(cd.Name).Value;
                break;
            }
            if (bytes == null) throw new ApiError("The image is empty");
            lock (store.Lock)
            {
                var client = store.ClientById(clientId);
                var ext = Sniff(bytes);
                if (ext == ".bin")
                {
                    var named = Path.GetExtension(fileName ?? "").ToLowerInvariant();
                    if (named.Length >= 2 && named.Length <= 6) ext = named;
                }
                var name = $"{client.Cid}-{Store.NewId("img")}{ext}";
                store.Files[name] = new StoredFile { Name = fileName ?? name, Bytes = bytes, ContentType = ContentType(ext) };
                client.Clientimage = baseUrl + "media/uploads/" + Uri.EscapeDataString(name);
                json = Reply.Ok(new { ImageLink = client.Clientimage }, "Image uploaded");
            }
        }
        catch (ApiError e) { json = Reply.Fail(e.Message, e.Status); }
        Console.WriteLine($"POST UploadImage -> {(json.Contains("\"Success\"") ? "Success" : json)}");
        return Results.Content(json, "application/json; charset=utf-8", Encoding.UTF8, 200);
    }

    static string Sniff(byte[] b) =>
        b.Length > 3 && b[0] == 0x89 && b[1] == 'P' ? ".png" : b.Length > 2 && b[0] == 0xFF && b[1] == 0xD8 ? ".jpg" : b.Length > 3 && b[0] == 'G' && b[1] == 'I' ? ".gif" : ".bin";

    public static string ContentType(string ext) => ext switch
    {
        ".png" => "image/png",
        ".jpg" or ".jpeg" => "image/jpeg",
        ".gif" => "image/gif",
        ".webp" => "image/webp",
        ".heic" => "image/heic",
        _ => "application/octet-stream"
    };
}

public static class Media
{
    /// <summary>GET media/uploads/{name} serves a stored upload; media/seed/{name}.png draws the seed's picture of that name.</summary>
    public static IResult Serve(Store store, string[] rest)
    {
        if (rest.Length == 2 && rest[0] == "uploads")
        {
            lock (store.Lock)
                return store.Files.TryGetValue(rest[1], out var f) ? Results.File(f.Bytes, f.ContentType) : Results.NotFound();
        }
        if (rest.Length == 2 && rest[0] == "seed" && rest[1].EndsWith(".png"))
            return Results.File(Png(rest[1]), "image/png");
        return Results.NotFound();
    }

    /// <summary>A 96x96 picture: a colour taken from the name with a lighter band across it.</summary>
    static byte[] Png(string name)
    {
        uint h = 2166136261;
        foreach (var ch in name) h = (h ^ ch) * 16777619;
        byte r = (byte)(96 + (h & 0x7F)), g = (byte)(96 + ((h >> 8) & 0x7F)), b = (byte)(96 + ((h >> 16) & 0x7F));
        const int size = 96;
        var raw = new byte[size * (1 + size * 3)];
        for (int y = 0; y < size; y++)
        {
            int row = y * (1 + size * 3);
            raw[row] = 0;
            bool band = y > size / 3 && y < 2 * size / 3;
            for (int x = 0; x < size; x++)
            {
                raw[row + 1 + x * 3] = band ? (byte)((r + 255) / 2) : r;
                raw[row + 2 + x * 3] = band ? (byte)((g + 255) / 2) : g;
                raw[row + 3 + x * 3] = band ? (byte)((b + 255) / 2) : b;
            }
        }
        using var ms = new MemoryStream();
        ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        var ihdr = new byte[13];
        BE(ihdr, 0, size); BE(ihdr, 4, size);
        ihdr[8] = 8; ihdr[9] = 2;
        Chunk(ms, "IHDR", ihdr);
        using (var z = new MemoryStream())
        {
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            Chunk(ms, "IDAT", z.ToArray());
        }
        Chunk(ms, "IEND", Array.Empty<byte>());
        return ms.ToArray();
    }

    static void BE(byte[] a, int at, int v) { a[at] = (byte)(v >> 24); a[at + 1] = (byte)(v >> 16); a[at + 2] = (byte)(v >> 8); a[at + 3] = (byte)v; }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var len = new byte[4]; BE(len, 0, data.Length); s.Write(len);
        var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        s.Write(td);
        var crc = new byte[4]; BE(crc, 0, (int)Crc(td)); s.Write(crc);
    }

    static uint Crc(byte[] data)
    {
        uint c = 0xFFFFFFFF;
        foreach (var d in data)
        {
            c ^= d;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return c ^ 0xFFFFFFFF;
    }
}

public static class Pages
{
    /// <summary>The shop the SHOP tile opens: the products the salon sells, with prices.</summary>
    public static IResult Shop(Store store, string baseUrl, string clientId)
    {
        lock (store.Lock)
        {
            var sb = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Shop</title></head><body>");
            sb.Append($"<h1>{WebUtility.HtmlEncode(store.Catalog.Tenant.AppName)} shop</h1>");
            if (!string.IsNullOrEmpty(clientId) && store.Clients.TryGetValue(clientId, out var c))
                sb.Append($"<p>Welcome back, {WebUtility.HtmlEncode(c.FirstName)}</p>");
            foreach (var cat in store.Catalog.SundriesCategories)
            {
                var items = store.Catalog.Sundries.Where(s => s.SundriesCategoryID == cat.SundriesCategoryID).ToList();
                if (items.Count == 0) continue;
                sb.Append($"<h2>{WebUtility.HtmlEncode(cat.Title)}</h2><ul>");
                foreach (var s in items) sb.Append($"<li>{WebUtility.HtmlEncode(s.Title)} - {WebUtility.HtmlEncode(store.Money(s.RRP))}</li>");
                sb.Append("</ul>");
            }
            sb.Append("</body></html>");
            return Results.Content(sb.ToString(), "text/html; charset=utf-8", Encoding.UTF8);
        }
    }

    public static IResult Text(Store store, string name)
    {
        lock (store.Lock)
        {
            if (!store.Catalog.Pages.TryGetValue(name, out var text)) return Results.NotFound();
            var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(name)}</title></head><body>{string.Join("", text.Split('\n').Select(p => "<p>" + WebUtility.HtmlEncode(p) + "</p>"))}</body></html>";
            return Results.Content(html, "text/html; charset=utf-8", Encoding.UTF8);
        }
    }
}

/// <summary>The salon directory calls (sent with bsgtokenid): salons near a place, a salon's token, a staff login.</summary>
public static class SalonDirectory
{
    public static string GetSalonsNearby(Ctx c)
    {
        var st = c.Store;
        bool hasPos = double.TryParse(c.F("latitude"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                    & double.TryParse(c.F("longitude"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lon);
        var words = new[] { c.F("locality"), c.F("postcode") }.Where(w => !string.IsNullOrWhiteSpace(w)).Select(w => w.Trim().ToLowerInvariant()).ToList();
        var salons = st.Catalog.Salons.Where(s =>
        {
            if (words.Count == 0) return true;
            var text = string.Join(" | ", s.Name, s.Address1, s.Address2, s.Address3, s.Address4, s.PostCode).ToLowerInvariant();
            return words.Any(w => text.Contains(w) || text.Replace(" ", "").Contains(w.Replace(" ", "")));
        }).Select(s => new
        {
            s.SalonID,
            s.Name,
            st.Catalog.Tenant.AccountCode,
            s.Address1,
            s.Address2,
            s.Address3,
            s.Address4,
            DistanceM = hasPos ? Metres(lat, lon, s.GeocodeLatitude, s.GeocodeLongitude) : 0,
            ImageLink = c.Link(s.ImageLink),
            HasImage = !string.IsNullOrEmpty(s.ImageLink)
        }).OrderBy(s => s.DistanceM).ToList();
        if (salons.Count == 0) throw new ApiError("No salons were found near there");
        return Reply.Ok(new { Salons = salons });
    }

    static double Metres(double lat1, double lon1, double lat2, double lon2)
    {
        double rad(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
        return Math.Round(6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
    }

    public static string GetTokenIdForSalon(Ctx c)
    {
        var st = c.Store;
        var salon = st.Salon(c.Need("salonid"));
        var token = salon.TokenID ?? st.Catalog.Tenant.TokenIDs.FirstOrDefault();
        if (string.IsNullOrEmpty(token)) throw new ApiError("This salon has no app token");
        return Reply.Ok(new { TokenID = token, BA_AppName = st.Catalog.Tenant.AppName ?? "" });
    }

    public static string GetTenantByLogin(Ctx c)
    {
        var st = c.Store;
        var user = c.Need("username");
        var pass = c.F("pass") ?? "";
        if (!st.Catalog.Tenant.StaffLogins.Any(l => string.Equals(l.Username, user, StringComparison.OrdinalIgnoreCase) && l.Password == pass))
            throw new ApiError("The username or password is incorrect");
        var r = st.RefreshedOn;
        return Reply.Ok(new { RefreshedOn = r.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), RefreshedOnString = r.ToString("d MMMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), Blue = false });
    }
}
