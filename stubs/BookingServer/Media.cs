// Stand-in for the salon's booking server: uploaded client photos (kept in memory) and the salon directory calls.
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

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
    /// <summary>GET media/uploads/{name} serves a stored upload.</summary>
    public static IResult Serve(Store store, string[] rest)
    {
        if (rest.Length == 2 && rest[0] == "uploads")
        {
            lock (store.Lock)
                return store.Files.TryGetValue(rest[1], out var f) ? Results.File(f.Bytes, f.ContentType) : Results.NotFound();
        }
        return Results.NotFound();
    }
}

/// <summary>The salon directory calls (sent with bsgtokenid): salons near a place, a salon's token.</summary>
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
            DistanceM = hasPos ? Miles(lat, lon, s.GeocodeLatitude, s.GeocodeLongitude) : 0,
            ImageLink = c.Link(s.ImageLink),
            HasImage = !string.IsNullOrEmpty(s.ImageLink)
        }).OrderBy(s => s.DistanceM).ToList();
        if (salons.Count == 0) throw new ApiError("No salons were found near there");
        return Reply.Ok(new { Salons = salons });
    }

    static double Miles(double lat1, double lon1, double lat2, double lon2)
    {
        double rad(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
        return Math.Round(3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)), 2);
    }

    public static string GetTokenIdForSalon(Ctx c)
    {
        var st = c.Store;
        var salon = st.Salon(c.Need("salonid"));
        var token = salon.TokenID ?? st.Catalog.Tenant.TokenIDs.FirstOrDefault();
        if (string.IsNullOrEmpty(token)) throw new ApiError("This salon has no app token");
        return Reply.Ok(new { TokenID = token, BA_AppName = st.Catalog.Tenant.AppName ?? "" });
    }
}
