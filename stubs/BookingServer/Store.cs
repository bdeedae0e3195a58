// Stand-in for the salon's booking server: in-memory state loaded once from the seed file at start.
using System.Globalization;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace BookingServer;

public class Store
{
    public readonly object Lock = new object();
    public readonly string SeedPath;
    public Seed Catalog;
    public DateTime RefreshedOn;

    public readonly Dictionary<string, Client> Clients = new();
    public readonly List<Booking> Bookings = new();
    public readonly Dictionary<string, Order> Orders = new();
    public readonly Dictionary<string, PendingPayment> ShortLinks = new();
    public readonly Dictionary<string, PendingPayment> KlarnaSessions = new();
    public readonly Dictionary<string, StoredFile> Files = new();
    public readonly List<Charge> Charges = new();
    public readonly List<Note> Outbox = new();
    public readonly List<Note> Feedback = new();
    public readonly BillingState Billing = new BillingState();
    public string SeedClientLogin = "";

    public Store(string seedPath)
    {
        SeedPath = seedPath;
        var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(SeedPath), new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        if (seed.Salons.Count == 0) throw new InvalidDataException("The seed has no salons");
        Catalog = seed;
        var now = DateTime.UtcNow;
        RefreshedOn = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc);
        foreach (var sc in seed.Clients) AddSeedClient(sc);
        var c = seed.Clients.FirstOrDefault();
        if (c != null) SeedClientLogin = $"{c.Email} / {c.Password}";
    }

    void AddSeedClient(SeedClient sc)
    {
        var client = new Client
        {
            Cid = sc.Cid ?? NewId("C"),
            Email = sc.Email,
            FirstName = sc.FirstName,
            LastName = sc.LastName,
            Mobile = sc.Mobile,
            EmailOptout = sc.EmailOptout,
            SmsOptout = sc.SmsOptout,
            BYear = sc.BYear,
            BMonth = sc.BMonth,
            BDay = sc.BDay,
            Address1 = sc.Address1,
            Address2 = sc.Address2,
            Town = sc.Town,
            County = sc.County,
            Postcode = sc.Postcode,
            Clientimage = sc.Clientimage ?? "",
            PointsBalance = sc.PointsBalance,
            IsNewClient = sc.IsNewClient,
            Stamps = new Dictionary<string, int>(sc.Stamps),
        };
        client.SetPassword(sc.Password);
        var today = Clock.Now.Date;
        foreach (var g in sc.GiftCards)
        {
            var from = today.AddDays(-g.ValidFromDaysAgo);
            client.GiftCards.Add(new GiftCard { Reference = g.Reference, Value = g.Value, Balance = g.Balance, ValidFrom = from, Expiry = from.AddMonths(g.ValidForMonths), Notes = g.Notes ?? "" });
        }
        Clients[client.Cid] = client;
        foreach (var b in sc.Bookings)
        {
            var salon = Salon(b.SalonID);
            // The day moves (away from today) to one when the salon is open and every member named works.
            var day = today.AddDays(b.DaysFromToday);
            for (int i = 0; i < 7 && (Slots.Hours(salon, day) == null || b.Lines.Any(l => !Slots.Works(salon.Team.First(t => t.TeamMemberID == l.TeamMemberID), day))); i++)
                day = day.AddDays(b.DaysFromToday < 0 ? -1 : 1);
            var start = day + TimeSpan.ParseExact(b.Start, "hh\\:mm", CultureInfo.InvariantCulture);
            var booking = new Booking { BookingID = b.BookingID ?? NewId("BK"), ClientID = client.Cid, SalonID = salon.SalonID, Memo = b.Memo ?? "", CreatedAt = Clock.Now };
            var cursor = start;
            foreach (var l in b.Lines)
            {
                var svc = Service(l.ServiceID);
                var tm = salon.Team.First(t => t.TeamMemberID == l.TeamMemberID);
                booking.Lines.Add(new Line { LineID = NewId("BL"), ServiceID = svc.ServiceId, TeamMemberID = tm.TeamMemberID, Start = cursor, End = cursor.AddMinutes(svc.DurationMinutes), Price = PriceFor(svc, tm) });
                cursor = cursor.AddMinutes(svc.DurationMinutes);
            }
            // A visit in the past was settled at the till.
            if (b.DaysFromToday < 0) booking.Paid = booking.Total;
            Bookings.Add(booking);
        }
    }

    // ---- catalogue lookups ----

    public SeedSalon Salon(string id) =>
        Catalog.Salons.FirstOrDefault(s => s.SalonID == id) ?? throw new ApiError("Salon not found");

    public SeedService Service(string id) =>
        Catalog.Services.FirstOrDefault(s => s.ServiceId == id) ?? throw new ApiError("Service not found");

    public List<SeedService> SalonServices(SeedSalon salon) =>
        Catalog.Services.Where(s => salon.Services.Contains("*") || salon.Services.Contains(s.ServiceId)).ToList();

    public bool Offers(SeedSalon salon, SeedService svc) => salon.Services.Contains("*") || salon.Services.Contains(svc.ServiceId);

    public static bool Does(SeedTeamMember tm, SeedService svc) => tm.Services.Contains("*") || tm.Services.Contains(svc.ServiceId);

    /// <summary>Team members who do the service at the salon, in appointment-book order.</summary>
    public List<SeedTeamMember> Eligible(SeedSalon salon, SeedService svc) =>
        Offers(salon, svc) ? salon.Team.Where(t => Does(t, svc)).OrderBy(t => t.AppointmentBookOrder).ToList() : new List<SeedTeamMember>();

    public static double PriceFor(SeedService svc, SeedTeamMember tm) =>
        tm != null && tm.Prices.TryGetValue(svc.ServiceId, out var p) ? p : svc.Price;

    public string Currency => (string)Catalog.Settings["Currency"] ?? "£";

    public string Money(double amount) => Currency + amount.ToString("F2", CultureInfo.InvariantCulture);

    public Client ClientById(string cid) =>
        !string.IsNullOrEmpty(cid) && Clients.TryGetValue(cid.Trim(), out var c) ? c : throw new ApiError("Client not found");

    public Client ClientByEmail(string email) =>
        Clients.Values.FirstOrDefault(c => string.Equals(c.Email?.Trim(), email?.Trim(), StringComparison.OrdinalIgnoreCase));

    public static string NewId(string prefix) => prefix + "-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(5));
}

/// <summary>Booking times are salon wall-clock times; the app reads Unix seconds back as that same wall time.</summary>
public static class Clock
{
    public static DateTime Now => DateTime.Now;

    public static long Unix(DateTime wall) => (long)(DateTime.SpecifyKind(wall, DateTimeKind.Utc) - DateTime.UnixEpoch).TotalSeconds;

    static readonly string[] DateFormats = { "dd/MM/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss" };

    /// <summary>
    /// Reads "dd/MM/yyyy" with or without a time (HH:mm, or HH:mm:ss from the web checkout). FirstDate and the checkout's
    /// StartDateD are formatted in the device culture, so its date separator ('.' or '-') is read as '/'.
    /// </summary>
    public static DateTime Parse(string text, string what)
    {
        if (string.IsNullOrWhiteSpace(text)) throw new ApiError($"Missing {what}");
        var t = text.Trim();
        var parts = t.Split(' ', 2);
        parts[0] = parts[0].Replace('.', '/').Replace('-', '/');
        t = string.Join(" ", parts);
        if (DateTime.TryParseExact(t, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
        throw new ApiError($"The {what} '{text}' cannot be read");
    }
}

public class Client
{
    public string Cid, Email, FirstName, LastName, Mobile, Address1, Address2, Town, County, Postcode, Clientimage;
    public bool EmailOptout, SmsOptout, IsNewClient;
    public int BYear, BMonth, BDay, PointsBalance;
    public byte[] Salt, Hash;
    public Dictionary<string, int> Stamps = new();
    public List<GiftCard> GiftCards = new();
    public List<SavedCard> SavedCards = new();
    public List<string> Courses = new();
    public PlatformInfo Platform;

    public void SetPassword(string password)
    {
        Salt = RandomNumberGenerator.GetBytes(16);
        Hash = Rfc2898DeriveBytes.Pbkdf2(password ?? "", Salt, 10000, HashAlgorithmName.SHA256, 32);
    }

    public bool CheckPassword(string password) =>
        Hash != null && CryptographicOperations.FixedTimeEquals(Hash, Rfc2898DeriveBytes.Pbkdf2(password ?? "", Salt, 10000, HashAlgorithmName.SHA256, 32));
}

public class PlatformInfo
{
    public string Os, Model, Uuid;
}

public class GiftCard
{
    public string Reference, Notes = "", DenominationID;
    public double Value, Balance;
    public DateTime ValidFrom, Expiry;
    public List<Note> Sent = new();
}

public class SavedCard
{
    public string CardID, Last4;
    public int ExpirationMonth, ExpirationYear;
}

public class Booking
{
    public string BookingID, ClientID, SalonID, Memo = "", PromoCode = "", OrderID = "";
    public List<Line> Lines = new();
    public double Discount, Paid;
    public bool Cancelled;
    public DateTime CreatedAt;
    public DateTime? CheckedInAt;
    public double CheckInDistance;
    public double Total => Math.Round(Lines.Sum(l => l.Price) - Discount, 2);
}

public class Line
{
    public string LineID, ServiceID, TeamMemberID;
    public DateTime Start, End;
    public double Price;
}

public class Order
{
    public string OrderID, ClientID, SalonID, BookingID;
    public List<OrderItem> Items = new();
    public bool Paid;
    public double Unpaid => Items.Where(i => i.Status != "Paid").Sum(i => i.Price * i.Quantity);
}

public class OrderItem
{
    public string SundriesID, Title, Status = "Ordered";
    public int Quantity;
    public double Price;
}

public class StoredFile
{
    public string Name, ContentType;
    public byte[] Bytes;
}

public class Note
{
    public DateTime At;
    public string ClientID, To, Text;
}
