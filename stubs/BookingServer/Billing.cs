// Stand-in for the salon's booking server: the billing service (card payments, saved cards, web checkout page, Klarna). Unpaid unless a test's own call has set it paid.
using System.Globalization;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookingServer;

public class BillingState
{
    /// <summary>False (the default): every charge is declined. Only POST _test/billing paid=true changes it.</summary>
    public bool Paid;
    /// <summary>The card each token from the token call stands for, saved with the client when a payment asks.</summary>
    public readonly Dictionary<string, SavedCard> CardTokens = new();
}

public class Charge
{
    public DateTime At;
    public string ClientID, What, Method;
    public double Amount;
    public bool Approved;
}

/// <summary>A payment begun on the web checkout page (from CreateShortURL) and what it buys.</summary>
public class PendingPayment
{
    public string Token, ClientID, SalonID, Kind, PromoCode, Memo, KlarnaRef;
    public double Amount;
    public JObject Request;
    public bool Completed, KlarnaAuthorised;
    public string Result;
}

public static class Billing
{
    static readonly string Declined = "Your payment was declined by the card issuer";

    /// <summary>Test-only: paid=true lets later charges through; paid=false declines them again. Answers the state and the charges so far.</summary>
    public static string TestSet(Store st, Dictionary<string, string> form)
    {
        lock (st.Lock)
        {
            if (form.TryGetValue("paid", out var p) && bool.TryParse(p, out var paid)) st.Billing.Paid = paid;
            return Reply.Ok(new
            {
                st.Billing.Paid,
                Charges = st.Charges.Select(c => new { At = c.At.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), c.ClientID, c.What, c.Method, c.Amount, c.Approved }).ToList()
            });
        }
    }

    /// <summary>Asks the billing stand-in to take the money; it is taken only when a test has set billing paid.</summary>
    static bool Charge(Store st, string clientId, double amount, string what, string method)
    {
        bool ok = st.Billing.Paid;
        st.Charges.Add(new Charge { At = Clock.Now, ClientID = clientId, Amount = Math.Round(amount, 2), What = what, Method = method, Approved = ok });
        return ok;
    }

    /// <summary>The app sends amounts as "0.00" in the invariant culture.</summary>
    static double Amount(string text, double fallback)
    {
        if (string.IsNullOrWhiteSpace(text)) return fallback;
        return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : throw new ApiError("The amount cannot be read");
    }

    /// <summary>The card to charge: a saved card of the client (newcard False) or a new card token.</summary>
    static string CardMethod(Ctx c, Client client)
    {
        bool newCard = !bool.TryParse(c.F("newcard"), out var nc) || nc;
        if (newCard)
        {
            if (string.IsNullOrWhiteSpace(c.F("stripetokenid"))) throw new ApiError("The card details are missing");
            return "card";
        }
        var id = c.Need("cardid", "Please choose a saved card");
        if (!client.SavedCards.Any(s => s.CardID == id)) throw new ApiError("The saved card was not found");
        return "saved card " + id;
    }

    static void MaybeSaveCard(Ctx c, Store st, Client client)
    {
        bool newCard = !bool.TryParse(c.F("newcard"), out var nc) || nc;
        if (newCard && bool.TryParse(c.F("savecard"), out var save) && save && st.Billing.CardTokens.TryGetValue(c.F("stripetokenid") ?? "", out var card))
            client.SavedCards.Add(card);
    }

    /// <summary>
    /// POST v1/tokens (card[number], card[exp_month], card[exp_year], card[cvc]): the card processor turns a new card into a
    /// token for a later charge (nothing is charged here), or answers 402 with the reason as the processor does.
    /// </summary>
    public static IResult CardToken(Store st, Dictionary<string, string> form)
    {
        // Only the form is read and no API key is looked at, unlike Stripe, which answers 401 to a
        // token request without a valid key.
        string F(string k) => form.TryGetValue(k, out var v) ? v.Trim() : "";
        var number = new string(F("card[number]").Where(char.IsDigit).ToArray());
        int.TryParse(F("card[exp_month]"), out var month);
        int.TryParse(F("card[exp_year]"), out var year);
        if (year < 100) year += 2000;
        int sum = 0;
        for (int i = 0; i < number.Length; i++)
        {
            int d = number[number.Length - 1 - i] - '0';
            sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
        }
        // These checks differ from Stripe in a few cases. An empty card number falls to
        // incorrect_number with 402 here, where Stripe answers 400 invalid_request_error for a
        // missing required parameter. A month outside 1 to 12 gives expired_card here, where
        // Stripe answers invalid_expiry_month. A missing card[cvc] is refused here as invalid_cvc,
        // though Stripe accepts a card token without it.
        var (code, message) = number.Length < 12 || sum % 10 != 0 ? ("incorrect_number", "Your card number is incorrect.")
            : month < 1 || month > 12 || year > 9998 || new DateTime(year, month, 1).AddMonths(1) <= Clock.Now ? ("expired_card", "Your card has expired.")
            : !F("card[cvc]").All(char.IsDigit) || F("card[cvc]").Length < 3 ? ("invalid_cvc", "Your card's security code is invalid.")
            : (null, null);
        if (code != null)
            return Results.Content(JsonConvert.SerializeObject(new { error = new { type = "card_error", code, message } }), "application/json; charset=utf-8", Encoding.UTF8, 402);
        var token = "tok_" + Store.NewId("card").Substring(5).ToLowerInvariant();
        var card = new SavedCard { CardID = Store.NewId("card"), Last4 = number.Substring(number.Length - 4), ExpirationMonth = month, ExpirationYear = year };
        lock (st.Lock) st.Billing.CardTokens[token] = card;
        // The card object in this reply carries only id, last4 and the expiry, while Stripe's card
        // object also carries fields such as brand, funding and country.
        var json = JsonConvert.SerializeObject(new { id = token, @object = "token", type = "card", used = false, livemode = false,
            created = Clock.Unix(Clock.Now), card = new { id = card.CardID, @object = "card", last4 = card.Last4, exp_month = month, exp_year = year } });
        return Results.Content(json, "application/json; charset=utf-8", Encoding.UTF8, 200);
    }

    public static string GetStripeCards(Ctx c)
    {
        var client = c.Store.ClientById(c.Need("clientid"));
        var cards = client.SavedCards.Select(s => new { s.CardID, s.Last4, s.ExpirationMonth, s.ExpirationYear }).ToList();
        return Reply.Ok(new { Cards = cards }, cards.Count > 0 ? "Success" : "No saved cards");
    }

    /// <summary>Pays a booking's deposit (or more) by card and makes the booking once the charge goes through.</summary>
    public static string MakePayment(Ctx c)
    {
        var st = c.Store;
        var root = Api.ParseJson(c.F("selectedoptions"), "selectedoptions");
        var client = st.ClientById(c.F("clientid") ?? Api.BookingClientId(root));
        var salon = st.Salon(c.Need("salonid"));
        var booking = Api.Place(st, salon, client, Api.Wants(st, Api.BookingItems(root), true), c.F("promocode"), c.F("memo"), null);
        var method = CardMethod(c, client);
        var amount = Amount(c.F("amount"), DepositOf(st, salon, booking));
        if (!Charge(st, client.Cid, amount, "booking " + booking.BookingID, method)) return Reply.Fail(Declined, "Declined");
        booking.Paid = amount;
        st.Bookings.Add(booking);
        MaybeSaveCard(c, st, client);
        return Reply.Ok(new { Result = booking.BookingID }, "Payment successful");
    }

    static double DepositOf(Store st, SeedSalon salon, Booking b) =>
        Slots.Price(st, salon, b.Lines.Select(l => (st.Service(l.ServiceID), salon.Team.First(t => t.TeamMemberID == l.TeamMemberID))).ToList(), b.PromoCode).Deposit;

    /// <summary>Pays what is due on an order: its products, and for a checked-in booking's order the rest of the bill.</summary>
    public static string PayForOrder(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var id = c.Need("orderid");
        if (!st.Orders.TryGetValue(id, out var order)) throw new ApiError("Order not found");
        if (!string.IsNullOrEmpty(order.ClientID) && order.ClientID != client.Cid) throw new ApiError("This order belongs to another client");
        var booking = string.IsNullOrEmpty(order.BookingID) ? null : st.Bookings.FirstOrDefault(b => b.BookingID == order.BookingID);
        double due = Math.Round(order.Unpaid + (booking == null ? 0 : Math.Max(0, booking.Total - booking.Paid)), 2);
        if (due <= 0) throw new ApiError("There is nothing to pay on this order");
        var method = CardMethod(c, client);
        var amount = Amount(c.F("amount"), due);
        if (amount + 0.005 < due) throw new ApiError($"The amount due is {st.Money(due)}");
        if (!Charge(st, client.Cid, amount, "order " + order.OrderID, method)) return Reply.Fail(Declined, "Declined");
        foreach (var i in order.Items) i.Status = "Paid";
        order.Paid = true;
        if (string.IsNullOrEmpty(order.ClientID)) order.ClientID = client.Cid;
        if (booking != null) booking.Paid = booking.Total;
        MaybeSaveCard(c, st, client);
        return Reply.Ok(new { Result = order.OrderID }, "Payment successful");
    }

    public static string BuyAGiftCard(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var denId = c.Need("denominationid");
        var den = st.Catalog.GiftCards.Denominations.FirstOrDefault(d => d.GCDenominationId == denId) ?? throw new ApiError("Gift card not found");
        var method = CardMethod(c, client);
        if (!Charge(st, client.Cid, den.ActualValue, "gift card " + den.GCDenominationId, method)) return Reply.Fail(Declined, "Declined");
        var card = NewGiftCard(st, client, den);
        MaybeSaveCard(c, st, client);
        return Reply.Ok(new { GiftCards = new[] { Api.GiftCardJson(card) } }, "Gift card bought");
    }

    static GiftCard NewGiftCard(Store st, Client client, SeedDenomination den)
    {
        string reference;
        do { reference = "GC" + Random.Shared.Next(10000000, 99999999).ToString(CultureInfo.InvariantCulture); }
        while (st.Clients.Values.Any(x => x.GiftCards.Any(g => g.Reference == reference)));
        var now = Clock.Now;
        var card = new GiftCard
        {
            Reference = reference,
            DenominationID = den.GCDenominationId,
            Value = den.FaceValue,
            Balance = den.FaceValue,
            ValidFrom = now,
            Expiry = now.Date.AddMonths(st.Catalog.GiftCards.ValidityMonths),
            Notes = ""
        };
        client.GiftCards.Add(card);
        return card;
    }

    // ---- web checkout ----

    /// <summary>Keeps the checkout request (a URL-encoded ExternalPayment_Request) and answers its short token in Message.</summary>
    public static string CreateShortUrl(Ctx c)
    {
        var st = c.Store;
        var raw = c.Need("data");
        JObject req = null;
        foreach (var text in new[] { WebUtility.UrlDecode(raw), raw })
        {
            try { req = JObject.Parse(text); break; } catch { }
        }
        if (req == null) throw new ApiError("The checkout request cannot be read");
        var client = Api.P(req, "client");
        var pending = new PendingPayment
        {
            Token = Token(st),
            Request = req,
            ClientID = Api.S(client, "id"),
            SalonID = Api.S(req, "selectedsalonid"),
            Amount = (double?)Api.P(req, "amount") ?? 0,
            PromoCode = Api.S(req, "promocode") ?? "",
            Memo = Api.S(req, "bookingmemo") ?? "",
        };
        var items = Api.S(req, "items");
        JToken parsed = null;
        if (!string.IsNullOrWhiteSpace(items)) parsed = Api.ParseJson(items, "items");
        pending.Kind = parsed == null ? "none" : Api.P(parsed, "services") != null ? "appointment" : Api.P(parsed, "courses") != null ? "course" : Api.P(parsed, "giftcards") != null ? "giftcard" : "none";
        if (pending.Kind != "none") st.ClientById(pending.ClientID);
        if (pending.Kind == "appointment") Prepare(st, pending);
        if (pending.Kind != "none" && pending.Amount <= 0) throw new ApiError("There is nothing to pay");
        st.ShortLinks[pending.Token] = pending;
        return Reply.Ok(new { pending.Token }, pending.Token);
    }

    static string Token(Store st)
    {
        const string chars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        string t;
        do { t = new string(Enumerable.Range(0, 10).Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray()); } while (st.ShortLinks.ContainsKey(t));
        return t;
    }

    /// <summary>The booking a checkout buys, checked against today's diary (throws if a slot is gone).</summary>
    static Booking Prepare(Store st, PendingPayment p)
    {
        var salon = st.Salon(p.SalonID);
        var client = st.ClientById(p.ClientID);
        var items = Api.ParseJson(Api.S(p.Request, "items"), "items");
        return Api.Place(st, salon, client, Api.Wants(st, Api.BookingItems(items), true), p.PromoCode, p.Memo, null);
    }

    /// <summary>Delivers what a paid checkout bought: the booking, the course or the gift cards.</summary>
    static string Complete(Store st, PendingPayment p)
    {
        if (p.Completed) return p.Result;
        var items = p.Kind == "none" ? null : Api.ParseJson(Api.S(p.Request, "items"), "items");
        switch (p.Kind)
        {
            case "appointment":
                var booking = Prepare(st, p);
                booking.Paid = p.Amount;
                st.Bookings.Add(booking);
                p.Result = booking.BookingID;
                break;
            case "course":
                var client = st.ClientById(p.ClientID);
                foreach (var course in (JArray)Api.P(items, "courses"))
                {
                    var id = Api.S(course, "CourseID");
                    if (!st.Catalog.Courses.Any(x => x.CourseID == id)) throw new ApiError("Course not found");
                    client.Courses.Add(id);
                }
                p.Result = string.Join(",", client.Courses);
                break;
            case "giftcard":
                var owner = st.ClientById(p.ClientID);
                var refs = new List<string>();
                foreach (var g in (JArray)Api.P(items, "giftcards"))
                {
                    var denId = Api.S(Api.P(g, "denomination"), "GCDenominationId");
                    var den = st.Catalog.GiftCards.Denominations.FirstOrDefault(d => d.GCDenominationId == denId) ?? throw new ApiError("Gift card not found");
                    refs.Add(NewGiftCard(st, owner, den).Reference);
                }
                p.Result = string.Join(",", refs);
                break;
            default:
                p.Result = "";
                break;
        }
        p.Completed = true;
        return p.Result;
    }

    public static string ProcessKlarna(Ctx c)
    {
        var st = c.Store;
        var reference = c.Need("klarna");
        var p = st.KlarnaSessions.TryGetValue(reference.Trim(), out var found) ? found : throw new ApiError("The Klarna transaction was not found");
        if (!p.KlarnaAuthorised || !st.Billing.Paid) return Reply.Fail("Klarna did not approve this payment", "Declined");
        Complete(st, p);
        return Reply.Ok(new { Message = "Klarna payment confirmed", p.Result }, "Klarna payment confirmed");
    }

    const string ResponseUrl = "http://paymentresponse/?";

    /// <summary>
    /// GET {checkout}/{token}: the payment page the app shows in its web view. Its links end the flow with a navigation to
    /// http://paymentresponse/?status=N (1 paid, 4 Klarna with kref=, 0 cancelled), which the app reads.
    /// </summary>
    public static IResult Page(HttpContext http, Store st, string baseUrl, string[] rest)
    {
        lock (st.Lock)
        {
            if (rest.Length == 0 || !st.ShortLinks.TryGetValue(rest[0], out var p))
                return Html("Checkout", "<p>This payment link is not valid.</p>" + Link("Back to the app", ResponseUrl + "status=0&ref=invalid", "cancel"), 404);
            string self = baseUrl + "checkout/" + Uri.EscapeDataString(p.Token);
            string action = rest.Length > 1 ? rest[1].ToLowerInvariant() : "";
            string sign = Api.S(p.Request, "currencysign") ?? st.Currency;
            string amount = sign + p.Amount.ToString("F2", CultureInfo.InvariantCulture);

            if (p.Completed && action != "klarna")
                return Html("Payment complete", $"<p>Payment of {amount} received.</p>" + Link("Return to the app", ResponseUrl + "status=1&ref=" + p.Token, "return"), 200, ResponseUrl + "status=1&ref=" + p.Token);

            if (action == "pay" || action == "klarna")
            {
                bool klarna = action == "klarna";
                if (klarna && !((bool?)Api.P(p.Request, "enableklarna") ?? false))
                    return Html("Checkout", "<p>Klarna is not offered for this payment.</p>" + Link("Back", self, "back"));
                try
                {
                    if (p.Kind == "appointment") Prepare(st, p);
                }
                catch (ApiError e)
                {
                    return Html("Checkout", $"<p>{WebUtility.HtmlEncode(e.Message)}</p>" + Link("Cancel payment", ResponseUrl + "status=0&ref=" + p.Token, "cancel"));
                }
                if (!Charge(st, p.ClientID, p.Amount, $"{p.Kind} checkout {p.Token}", klarna ? "klarna" : "card"))
                    return Html("Payment declined", $"<p id=\"declined\">{(klarna ? "Klarna did not approve this payment." : Declined + ".")}</p>"
                        + Link("Try again", self, "retry") + Link("Cancel payment", ResponseUrl + "status=0&ref=" + p.Token, "cancel"));
                if (klarna)
                {
                    p.KlarnaRef ??= Store.NewId("KL");
                    p.KlarnaAuthorised = true;
                    st.KlarnaSessions[p.KlarnaRef] = p;
                    var url = ResponseUrl + "status=4&kref=" + Uri.EscapeDataString(p.KlarnaRef);
                    return Html("Klarna approved", "<p>Klarna approved the payment.</p>" + Link("Return to the app", url, "return"), 200, url);
                }
                try { Complete(st, p); }
                catch (ApiError e)
                {
                    return Html("Checkout", $"<p>{WebUtility.HtmlEncode(e.Message)}</p>" + Link("Cancel payment", ResponseUrl + "status=0&ref=" + p.Token, "cancel"));
                }
                var done = ResponseUrl + "status=1&ref=" + p.Token;
                return Html("Payment complete", $"<p>Payment of {amount} received.</p>" + Link("Return to the app", done, "return"), 200, done);
            }

            var sb = new StringBuilder();
            var client = Api.P(p.Request, "client");
            sb.Append($"<p>{WebUtility.HtmlEncode($"{Api.S(client, "firstname")} {Api.S(client, "lastname")}".Trim())}</p>");
            sb.Append($"<p id=\"amount\">Amount to pay: {amount}</p><ul>");
            foreach (var line in Describe(st, p)) sb.Append($"<li>{WebUtility.HtmlEncode(line)}</li>");
            sb.Append("</ul>");
            sb.Append(Link("Pay " + amount + " by card", self + "/pay", "pay"));
            if ((bool?)Api.P(p.Request, "enableklarna") ?? false) sb.Append(Link("Pay with Klarna", self + "/klarna", "klarna"));
            sb.Append(Link("Cancel", ResponseUrl + "status=0&ref=" + p.Token, "cancel"));
            return Html("Checkout", sb.ToString());
        }
    }

    static IEnumerable<string> Describe(Store st, PendingPayment p)
    {
        if (p.Kind == "none") yield break;
        var items = Api.ParseJson(Api.S(p.Request, "items"), "items");
        if (p.Kind == "appointment")
            foreach (var s in (JArray)Api.P(items, "services"))
                yield return $"{st.Catalog.Services.FirstOrDefault(x => x.ServiceId == Api.S(s, "ServiceId"))?.Service ?? Api.S(s, "ServiceId")} at {Api.S(s, "StartDateD")}";
        if (p.Kind == "course")
            foreach (var s in (JArray)Api.P(items, "courses")) yield return Api.S(s, "Description");
        if (p.Kind == "giftcard")
            foreach (var g in (JArray)Api.P(items, "giftcards")) yield return $"Gift card {st.Money((double?)Api.P(Api.P(g, "denomination"), "FaceValue") ?? 0)}";
    }

    static string Link(string text, string href, string id) => $"<p><a id=\"{id}\" href=\"{WebUtility.HtmlEncode(href)}\">{WebUtility.HtmlEncode(text)}</a></p>";

    static IResult Html(string title, string body, int status = 200, string redirect = null)
    {
        var meta = redirect == null ? "" : $"<meta http-equiv=\"refresh\" content=\"1;url={WebUtility.HtmlEncode(redirect)}\">";
        var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title>{meta}</head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>";
        return Results.Content(html, "text/html; charset=utf-8", Encoding.UTF8, status);
    }
}
