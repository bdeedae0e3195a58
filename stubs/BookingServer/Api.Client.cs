// Stand-in for the salon's booking server: client accounts (log in, register, details, forget-me, password reset), loyalty stamps, gift cards, reviews, shop link, postcode lookup.
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookingServer;

public static partial class Api
{
    static JToken RegisterData(Ctx c, string field)
    {
        var root = ParseJson(c.F(field), field);
        return P(root, "Register") ?? root;
    }

    static string LogIn(Ctx c)
    {
        var st = c.Store;
        var data = RegisterData(c, "data");
        var email = S(data, "Email")?.Trim();
        var password = S(data, "Password");
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) throw new ApiError("Please enter your email address and password");
        var client = st.ClientByEmail(email);
        if (client == null || !client.CheckPassword(password)) throw new ApiError("The email address or password is incorrect");
        client.Platform = PlatformOf(data) ?? client.Platform;
        return Reply.Ok(new { UserId = client.Cid, client.Email }, "Logged in");
    }

    static PlatformInfo PlatformOf(JToken data)
    {
        var p = P(data, "PlatformDetails");
        return p is JObject ? new PlatformInfo { Os = S(p, "os"), Model = S(p, "model"), Uuid = S(p, "uuid") } : null;
    }

    static readonly Regex EmailRx = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    static string Register(Ctx c)
    {
        var st = c.Store;
        var data = RegisterData(c, "data");
        var email = S(data, "Email")?.Trim();
        var password = S(data, "Password");
        if (string.IsNullOrEmpty(email) || !EmailRx.IsMatch(email)) throw new ApiError("Please enter a valid email address");
        if (string.IsNullOrEmpty(password) || password.Length < 6) throw new ApiError("Please choose a password of at least 6 characters");
        var first = S(data, "Firstname") ?? S(data, "FirstName");
        var last = S(data, "Lastname") ?? S(data, "LastName");
        if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(last)) throw new ApiError("Please enter your first and last name");
        if (st.ClientByEmail(email) != null) throw new ApiError("This email address is already registered. Please log in or reset your password.");
        var client = new Client
        {
            Cid = Store.NewId("C"),
            Email = email,
            FirstName = first.Trim(),
            LastName = last.Trim(),
            Mobile = S(data, "Mobile") ?? "",
            SmsOptout = (bool?)P(data, "SmsOptout") ?? false,
            EmailOptout = (bool?)P(data, "EmailOptout") ?? false,
            Address1 = "", Address2 = "", Town = "", County = "", Postcode = "",
            Clientimage = "",
            IsNewClient = true,
            Platform = PlatformOf(data)
        };
        client.SetPassword(password);
        st.Clients[client.Cid] = client;
        return Reply.Ok(new { UserId = client.Cid, client.Email }, "Thank you for registering");
    }

    static object ClientJson(Ctx c, Client x) => new
    {
        x.Cid,
        x.FirstName,
        x.LastName,
        x.Email,
        x.Mobile,
        x.EmailOptout,
        x.SmsOptout,
        x.BYear,
        x.BMonth,
        x.BDay,
        x.Address1,
        x.Address2,
        x.Town,
        x.County,
        x.Postcode,
        Clientimage = x.Clientimage ?? "",
        x.PointsBalance,
        x.IsNewClient,
        Recommendations = new object[0]
    };

    static string GetMyDetails(Ctx c)
    {
        var client = c.Store.ClientById(c.Need("clientid"));
        return Reply.Ok(new { Clients = new[] { ClientJson(c, client) } });
    }

    static string SaveMyDetails(Ctx c)
    {
        var st = c.Store;
        var root = ParseJson(c.F("Data"), "Data");
        var client = st.ClientById(c.F("clientid") ?? S(root, "ClientID"));
        var d = P(root, "Register") ?? root;
        var email = S(d, "Email")?.Trim();
        if (!string.IsNullOrEmpty(email) && !string.Equals(email, client.Email, StringComparison.OrdinalIgnoreCase))
        {
            if (!EmailRx.IsMatch(email)) throw new ApiError("Please enter a valid email address");
            if (st.ClientByEmail(email) != null) throw new ApiError("This email address is already registered to another account");
        }
        if (!string.IsNullOrEmpty(email)) client.Email = email;
        string Str(string name, string old) => P(d, name) == null ? old : (S(d, name) ?? "");
        client.FirstName = Str("FirstName", client.FirstName);
        client.LastName = Str("LastName", client.LastName);
        client.Mobile = Str("Mobile", client.Mobile);
        client.Address1 = Str("Address1", client.Address1);
        client.Address2 = Str("Address2", client.Address2);
        client.Town = Str("Town", client.Town);
        client.County = Str("County", client.County);
        client.Postcode = Str("Postcode", client.Postcode);
        client.EmailOptout = (bool?)P(d, "EmailOptout") ?? client.EmailOptout;
        client.SmsOptout = (bool?)P(d, "SmsOptout") ?? client.SmsOptout;
        int y = (int?)P(d, "BYear") ?? client.BYear, m = (int?)P(d, "BMonth") ?? client.BMonth, day = (int?)P(d, "BDay") ?? client.BDay;
        if (y > 0 && m > 0 && day > 0)
        {
            if (m > 12 || day > DateTime.DaysInMonth(Math.Min(Math.Max(y, 1), 9999), m)) throw new ApiError("The date of birth is not a real date");
        }
        client.BYear = y; client.BMonth = m; client.BDay = day;
        return Reply.Ok(new { Message = "Your details have been saved" }, "Your details have been saved");
    }

    /// <summary>Erases the client: account, cards, stamps and future bookings go; past visits stay on the salon's books without a client.</summary>
    static string ForgetMe(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        foreach (var b in st.Bookings.Where(b => b.ClientID == client.Cid))
        {
            if (b.Lines.Min(l => l.Start) > Clock.Now) b.Cancelled = true;
            b.ClientID = "";
        }
        foreach (var o in st.Orders.Values.Where(o => o.ClientID == client.Cid)) o.ClientID = "";
        st.Clients.Remove(client.Cid);
        return Reply.Ok(null, "Your data has been deleted");
    }

    static string ForgotPassword(Ctx c)
    {
        var st = c.Store;
        var email = c.Need("emailaddress", "Please enter your email address");
        var client = st.ClientByEmail(email) ?? throw new ApiError("Invalid email address: there is no account for it");
        st.Outbox.Add(new Note { At = Clock.Now, ClientID = client.Cid, To = client.Email, Text = "Password reset link: reset/" + Store.NewId("R") });
        var msg = $"We have emailed a link to reset your password to {client.Email}";
        return Reply.Ok(new { Message = msg }, msg);
    }

    // ---- loyalty ----

    static string GetMyLCards(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var salonId = c.F("salonid");
        var cards = st.Catalog.LoyaltyCards.Where(l => l.SalonID == "ALL" || string.IsNullOrEmpty(salonId) || l.SalonID == salonId).Select(l => new
        {
            l.LoyaltyCardID,
            l.LoyaltyCardName,
            l.SalonID,
            SalonName = l.SalonID == "ALL" ? st.Catalog.Tenant.AppName : st.Catalog.Salons.FirstOrDefault(s => s.SalonID == l.SalonID)?.Name ?? "",
            l.TotalStampCount,
            ClientStampsCollected = client.Stamps.TryGetValue(l.LoyaltyCardID, out var n) ? n : 0,
            l.ValidityinDays,
            l.PromotionText1, l.PromotionStamp1,
            l.PromotionText2, l.PromotionStamp2,
            l.PromotionText3, l.PromotionStamp3,
            l.PromotionText4, l.PromotionStamp4
        }).ToList();
        return Reply.Ok(new { LoyaltyCards = cards });
    }

    /// <summary>A code printed for a loyalty card adds one stamp to that card, up to its total.</summary>
    static string SendQRCode(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var code = (c.F("qrcode") ?? "").Trim();
        var card = st.Catalog.LoyaltyCards.FirstOrDefault(l => l.QRCodes.Contains(code)) ?? throw new ApiError("This QR code is not recognised");
        client.Stamps.TryGetValue(card.LoyaltyCardID, out var n);
        if (n >= card.TotalStampCount) throw new ApiError($"Your {card.LoyaltyCardName} card is full; please ask the salon to redeem your reward");
        client.Stamps[card.LoyaltyCardID] = n + 1;
        return Reply.Ok(new { card.LoyaltyCardID, ClientStampsCollected = n + 1 }, "Stamp added");
    }

    // ---- gift cards ----

    public static object GiftCardJson(GiftCard g) => new
    {
        g.Reference,
        g.Value,
        g.Balance,
        ValidFromDate = Clock.Unix(g.ValidFrom),
        ExpiryDate = Clock.Unix(g.Expiry),
        Notes = g.Notes ?? ""
    };

    static string GetMyGiftCards(Ctx c)
    {
        var client = c.Store.ClientById(c.Need("clientid"));
        return Reply.Ok(new { GiftCards = client.GiftCards.OrderByDescending(g => g.ValidFrom).Select(GiftCardJson).ToList() });
    }

    /// <summary>Records the e-gift card as sent to the recipient (the message goes to the outbox) and notes it on the card.</summary>
    static string SendMyGC(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var reference = c.Need("reference");
        var card = client.GiftCards.FirstOrDefault(g => g.Reference == reference) ?? throw new ApiError("Gift card not found");
        var email = c.Need("emailaddress", "Please enter the recipient's email address");
        if (!EmailRx.IsMatch(email)) throw new ApiError("Please enter a valid email address for the recipient");
        if (card.Expiry < Clock.Now.Date) throw new ApiError("This gift card has expired");
        var to = c.F("toname") ?? "";
        var from = c.F("FromName") ?? client.FirstName;
        var note = new Note { At = Clock.Now, ClientID = client.Cid, To = email, Text = $"From {from} to {to}: {c.F("message")} (gift card {card.Reference}, {st.Money(card.Balance)})" };
        card.Sent.Add(note);
        st.Outbox.Add(note);
        card.Notes = $"Sent to {(string.IsNullOrEmpty(to) ? email : to + " <" + email + ">")} on {note.At:d MMMM yyyy}";
        return Reply.Ok(new { Message = card.Notes }, "Gift card sent");
    }

    static string RateIt(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        if (!int.TryParse(c.F("rating"), out var rating) || rating < 1 || rating > 5) throw new ApiError("Please give a rating from 1 to 5");
        st.Feedback.Add(new Note { At = Clock.Now, ClientID = client.Cid, Text = $"{rating}: {c.F("feedback")}" });
        return Reply.Ok(null, "Thank you for your feedback");
    }

    static string GetProductsLink(Ctx c)
    {
        var client = c.Store.ClientById(c.Need("clientid"));
        return Reply.Ok(new { ShopUrl = c.Base + "shop?clientid=" + Uri.EscapeDataString(client.Cid) });
    }

    /// <summary>Addresses from the seed's postcodes. An unknown postcode answers with the error body the app recognises by its first characters.</summary>
    static string GetAddressesForPostcode(Ctx c)
    {
        var st = c.Store;
        st.ClientById(c.Need("clientid"));
        string norm(string p) => (p ?? "").Replace(" ", "").ToUpperInvariant();
        var wanted = norm(c.F("postcode"));
        var pc = st.Catalog.Postcodes.FirstOrDefault(p => norm(p.PostCode) == wanted);
        if (string.IsNullOrEmpty(wanted) || pc == null)
        {
            var msg = string.IsNullOrEmpty(wanted) ? "Please enter a postcode" : $"No addresses found for {c.F("postcode").Trim().ToUpperInvariant()}";
            return "{  \"Status\": \"Error\",  \"Message\": " + JsonConvert.ToString(msg) + ",  \"Type\": 1}";
        }
        return JsonConvert.SerializeObject(new
        {
            pc.PostCode,
            pc.Town,
            pc.PostalCounty,
            pc.TraditionalCounty,
            AddressInfoList = pc.Addresses.Select(a => new
            {
                a.Address1,
                a.Address2,
                ShortAddress = string.Join(", ", new[] { a.Address1, a.Address2, pc.Town, pc.PostCode }.Where(x => !string.IsNullOrEmpty(x)))
            }).ToList()
        });
    }
}
