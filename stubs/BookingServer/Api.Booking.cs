// Stand-in for the salon's booking server: free slots from opening hours, durations, team and bookings; deposit quotes and promo codes; bookings, cancels, rebooks, check-in, sundries orders.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace BookingServer;

/// <summary>One service the client asks for: the team member ("0" for anyone) and, when booking, the start.</summary>
public class Want
{
    public SeedService Svc;
    public string Tm;
    public DateTime? Start;
}

public class Quote
{
    public double Subtotal, Discount, Full, Deposit;
    public string Description = "";
    public SeedPromo Promo;
}

public static class Slots
{
    public static (TimeSpan open, TimeSpan close)? Hours(string text)
    {
        if (string.IsNullOrWhiteSpace(text) || text.Trim().ToLowerInvariant().Contains("close")) return null;
        var parts = text.Split('-');
        if (parts.Length != 2) return null;
        if (!TimeSpan.TryParseExact(parts[0].Trim(), "hh\\:mm", CultureInfo.InvariantCulture, out var o)) return null;
        if (!TimeSpan.TryParseExact(parts[1].Trim(), "hh\\:mm", CultureInfo.InvariantCulture, out var c)) return null;
        return c > o ? (o, c) : null;
    }

    public static (DateTime open, DateTime close)? Hours(SeedSalon salon, DateTime day)
    {
        var key = salon.OpeningHours.Keys.FirstOrDefault(k => k.Trim().Equals(day.DayOfWeek.ToString(), StringComparison.OrdinalIgnoreCase));
        if (key == null) return null;
        var h = Hours(salon.OpeningHours[key]);
        if (h == null) return null;
        return (day.Date + h.Value.open, day.Date + h.Value.close);
    }

    public static bool Works(SeedTeamMember tm, DateTime day) =>
        !tm.DaysOff.Any(d => d.Trim().Equals(day.DayOfWeek.ToString(), StringComparison.OrdinalIgnoreCase));

    /// <summary>True when the member has nothing booked over [start, end), ignoring one booking (the one being moved) and counting lines placed so far.</summary>
    public static bool IsFree(Store st, string tmId, DateTime start, DateTime end, Booking ignore, IEnumerable<Line> placed)
    {
        foreach (var b in st.Bookings)
        {
            if (b.Cancelled || b == ignore) continue;
            foreach (var l in b.Lines)
                if (l.TeamMemberID == tmId && l.Start < end && start < l.End) return false;
        }
        foreach (var l in placed)
            if (l.TeamMemberID == tmId && l.Start < end && start < l.End) return false;
        return true;
    }

    static bool Fits(Store st, SeedSalon salon, SeedTeamMember tm, SeedService svc, DateTime start, Booking ignore, List<Line> placed)
    {
        var hours = Hours(salon, start);
        var end = start.AddMinutes(svc.DurationMinutes);
        return hours != null && start >= hours.Value.open && end <= hours.Value.close && Works(tm, start) && Store.Does(tm, svc)
            && IsFree(st, tm.TeamMemberID, start, end, ignore, placed);
    }

    /// <summary>
    /// Every way of doing the services one after the other from each start on the salon's interval through the day.
    /// A combination starts from each member who can do the first service; later services keep that member where
    /// they can, otherwise the first free member (or the one asked for).
    /// </summary>
    public static List<List<Line>> ForDay(Store st, SeedSalon salon, DateTime day, List<Want> wants, DateTime notBefore)
    {
        var result = new List<List<Line>>();
        var hours = Hours(salon, day);
        if (hours == null || wants.Count == 0) return result;
        int total = wants.Sum(w => w.Svc.DurationMinutes);
        int step = Math.Max(5, salon.SlotIntervalMinutes);
        for (var t = hours.Value.open; t.AddMinutes(total) <= hours.Value.close; t = t.AddMinutes(step))
        {
            if (t <= notBefore) continue;
            var firsts = Candidates(st, salon, wants[0]);
            foreach (var first in firsts)
            {
                var placed = new List<Line>();
                var cursor = t;
                bool ok = true;
                for (int i = 0; i < wants.Count && ok; i++)
                {
                    var w = wants[i];
                    SeedTeamMember chosen = null;
                    if (i == 0) chosen = Fits(st, salon, first, w.Svc, cursor, null, placed) ? first : null;
                    else
                    {
                        var cands = Candidates(st, salon, w);
                        chosen = cands.FirstOrDefault(c => c == first && Fits(st, salon, c, w.Svc, cursor, null, placed))
                                 ?? cands.FirstOrDefault(c => Fits(st, salon, c, w.Svc, cursor, null, placed));
                    }
                    if (chosen == null) { ok = false; break; }
                    placed.Add(new Line { ServiceID = w.Svc.ServiceId, TeamMemberID = chosen.TeamMemberID, Start = cursor, End = cursor.AddMinutes(w.Svc.DurationMinutes), Price = Store.PriceFor(w.Svc, chosen) });
                    cursor = cursor.AddMinutes(w.Svc.DurationMinutes);
                }
                if (ok && !result.Any(r => r[0].Start == placed[0].Start && r.Select(l => l.TeamMemberID).SequenceEqual(placed.Select(l => l.TeamMemberID))))
                    result.Add(placed);
            }
        }
        return result;
    }

    static List<SeedTeamMember> Candidates(Store st, SeedSalon salon, Want w)
    {
        if (string.IsNullOrEmpty(w.Tm) || w.Tm == "0") return st.Eligible(salon, w.Svc);
        var tm = salon.Team.FirstOrDefault(t => t.TeamMemberID == w.Tm);
        return tm != null && Store.Does(tm, w.Svc) && st.Offers(salon, w.Svc) ? new List<SeedTeamMember> { tm } : new List<SeedTeamMember>();
    }

    /// <summary>Deposit and total for the services: the promo code's discount comes off the total, and the deposit (each service's share) shrinks with it.</summary>
    public static Quote Price(Store st, SeedSalon salon, List<(SeedService svc, SeedTeamMember tm)> lines, string promoCode)
    {
        var q = new Quote();
        q.Subtotal = Math.Round(lines.Sum(l => Store.PriceFor(l.svc, l.tm)), 2);
        double depositBase = lines.Sum(l => Store.PriceFor(l.svc, l.tm) * l.svc.DepositPercent / 100.0);
        if (!string.IsNullOrWhiteSpace(promoCode))
        {
            var code = promoCode.Trim();
            var p = st.Catalog.PromoCodes.FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ApiError($"The promo code {code} is not valid");
            if (p.SalonIDs.Count > 0 && !p.SalonIDs.Contains(salon.SalonID)) throw new ApiError($"The promo code {code} cannot be used at {salon.Name}");
            if (!string.IsNullOrEmpty(p.ValidUntil) && DateTime.TryParseExact(p.ValidUntil, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var until) && Clock.Now.Date > until)
                throw new ApiError($"The promo code {code} has expired");
            if (q.Subtotal < p.MinimumSpend) throw new ApiError($"The promo code {code} needs a spend of at least {st.Money(p.MinimumSpend)}");
            q.Discount = Math.Round(Math.Min(q.Subtotal, q.Subtotal * p.PercentOff / 100.0 + p.AmountOff), 2);
            q.Description = p.Description ?? p.Code;
            q.Promo = p;
        }
        q.Full = Math.Round(q.Subtotal - q.Discount, 2);
        q.Deposit = q.Subtotal > 0 ? Math.Round(depositBase * q.Full / q.Subtotal, 2) : 0;
        return q;
    }
}

public static partial class Api
{
    // ---- request readers (the app sends JSON strings inside form fields) ----

    public static JToken ParseJson(string text, string field)
    {
        if (string.IsNullOrWhiteSpace(text)) throw new ApiError($"Missing {field}");
        try { return JToken.Parse(text); }
        catch { throw new ApiError($"The {field} field is not valid JSON"); }
    }

    public static JToken P(JToken o, string name) => o is JObject jo ? jo.GetValue(name, StringComparison.OrdinalIgnoreCase) : null;

    public static string S(JToken o, string name)
    {
        var t = P(o, name);
        return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.String ? (string)t : t.ToString();
    }

    /// <summary>
    /// The booking lines of the app's request shapes: {services:[...]} (deposit quote, web checkout),
    /// {SelectedOptions:{Options:[...]}} (MakeBooking), {SelectedOptions:{items:[...]}} (MakePayment).
    /// </summary>
    public static List<JToken> BookingItems(JToken root)
    {
        var so = P(root, "SelectedOptions");
        var list = P(root, "services") ?? (so != null ? P(so, "Options") ?? P(so, "items") : null);
        if (list is not JArray arr || arr.Count == 0) throw new ApiError("No services selected");
        return arr.ToList();
    }

    public static string BookingClientId(JToken root) => S(P(root, "SelectedOptions"), "ClientID") ?? S(root, "ClientID");

    public static List<Want> Wants(Store st, List<JToken> items, bool needStart)
    {
        var wants = new List<Want>();
        foreach (var it in items)
        {
            var w = new Want
            {
                Svc = st.Service(S(it, "ServiceID") ?? throw new ApiError("A selected item has no service")),
                Tm = S(it, "TeamMemberID") ?? S(it, "TeammemberID") ?? "0"
            };
            var start = S(it, "StartDateTime") ?? S(it, "StartDateD");
            if (!string.IsNullOrWhiteSpace(start)) w.Start = Clock.Parse(start, "start time");
            else if (needStart) throw new ApiError($"No time chosen for {w.Svc.Service}");
            wants.Add(w);
        }
        return wants;
    }

    static SeedTeamMember TmOrNull(SeedSalon salon, string id) =>
        string.IsNullOrEmpty(id) || id == "0" ? null : salon.Team.FirstOrDefault(t => t.TeamMemberID == id);

    /// <summary>
    /// Places the services at their chosen times: each must be offered here, inside opening hours, in the future,
    /// with the chosen member (or a free one for "0") free at that time.
    /// </summary>
    public static Booking Place(Store st, SeedSalon salon, Client client, List<Want> wants, string promo, string memo, Booking replacing)
    {
        var booking = new Booking { BookingID = Store.NewId("BK"), ClientID = client.Cid, SalonID = salon.SalonID, Memo = memo ?? "", CreatedAt = Clock.Now };
        var now = Clock.Now;
        if (wants.All(w => w.Svc.NotBookableByItself))
            throw new ApiError($"{wants[0].Svc.Service} can only be booked with another service");
        foreach (var w in wants.OrderBy(w => w.Start))
        {
            var start = w.Start.Value;
            var end = start.AddMinutes(w.Svc.DurationMinutes);
            if (!st.Offers(salon, w.Svc)) throw new ApiError($"{w.Svc.Service} is not offered at {salon.Name}");
            if (start <= now) throw new ApiError($"The time chosen for {w.Svc.Service} has passed");
            var hours = Slots.Hours(salon, start);
            if (hours == null || start < hours.Value.open || end > hours.Value.close)
                throw new ApiError($"{salon.Name} is not open for {w.Svc.Service} at {start:dd/MM/yyyy HH:mm}");
            List<SeedTeamMember> cands;
            // Members who take no new clients online are left out for a client who has not been before.
            if (string.IsNullOrEmpty(w.Tm) || w.Tm == "0") cands = st.Eligible(salon, w.Svc).Where(t => !(t.Disablenewclientbookingonline && client.IsNewClient)).ToList();
            else
            {
                var tm = salon.Team.FirstOrDefault(t => t.TeamMemberID == w.Tm) ?? throw new ApiError("Team member not found");
                if (!Store.Does(tm, w.Svc)) throw new ApiError($"{tm.FirstName} does not do {w.Svc.Service}");
                if (tm.Disablenewclientbookingonline && client.IsNewClient) throw new ApiError($"{tm.FirstName} takes new clients by phone only; please choose another team member");
                if (!Slots.Works(tm, start)) throw new ApiError($"{tm.FirstName} is not working on {start:dddd d MMMM}; please choose another day or team member");
                cands = new List<SeedTeamMember> { tm };
            }
            var chosen = cands.FirstOrDefault(t => Slots.Works(t, start) && Slots.IsFree(st, t.TeamMemberID, start, end, replacing, booking.Lines))
                         ?? throw new ApiError($"Sorry, {start:HH:mm} on {start:dd/MM/yyyy} for {w.Svc.Service} has just been taken. Please choose another time.");
            booking.Lines.Add(new Line { LineID = Store.NewId("BL"), ServiceID = w.Svc.ServiceId, TeamMemberID = chosen.TeamMemberID, Start = start, End = end, Price = Store.PriceFor(w.Svc, chosen) });
        }
        var q = Slots.Price(st, salon, booking.Lines.Select(l => (st.Service(l.ServiceID), salon.Team.First(t => t.TeamMemberID == l.TeamMemberID))).ToList(), promo);
        booking.Discount = q.Discount;
        booking.PromoCode = q.Promo?.Code ?? "";
        return booking;
    }

    // ---- slots ----

    static string FindAppointments(Ctx c)
    {
        var st = c.Store;
        var req = ParseJson(c.F("items"), "items");
        var salon = st.Salon(S(req, "SalonID") ?? throw new ApiError("Missing SalonID"));
        var first = Clock.Parse(S(req, "FirstDate"), "FirstDate").Date;
        var items = P(req, "Items") as JArray;
        if (items == null || items.Count == 0) throw new ApiError("No services selected");
        var wants = items.Select(i => new Want { Svc = st.Service(S(i, "ServiceID")), Tm = S(i, "TeammemberID") ?? S(i, "TeamMemberID") ?? "0" }).ToList();
        foreach (var w in wants)
            if (!st.Offers(salon, w.Svc)) throw new ApiError($"{w.Svc.Service} is not offered at {salon.Name}");
        if (wants.All(w => w.Svc.NotBookableByItself)) throw new ApiError($"{wants[0].Svc.Service} can only be booked with another service");
        bool next = bool.TryParse(c.F("nextavailabledate"), out var n) && n;
        var now = Clock.Now;
        if (first < now.Date) first = now.Date;

        var days = new List<List<Line>>();
        if (next)
        {
            // From the first day with a free slot (within 60 days), two weeks of slots.
            DateTime? found = null;
            for (int d = 0; d < 60 && found == null; d++)
                if (Slots.ForDay(st, salon, first.AddDays(d), wants, now).Count > 0) found = first.AddDays(d);
            if (found != null)
                for (int d = 0; d < 14; d++) days.AddRange(Slots.ForDay(st, salon, found.Value.AddDays(d), wants, now));
        }
        else days.AddRange(Slots.ForDay(st, salon, first, wants, now));

        int combo = 0;
        var slots = days.Select(lines =>
        {
            combo++;
            return lines.Select((l, i) =>
            {
                var tm = salon.Team.First(t => t.TeamMemberID == l.TeamMemberID);
                var svc = st.Service(l.ServiceID);
                return new
                {
                    ServiceID = l.ServiceID,
                    ServiceDescription = svc.Service,
                    StartDate = Clock.Unix(l.Start),
                    FinishDate = Clock.Unix(l.End),
                    BookingOptionId = $"{Clock.Unix(lines[0].Start)}-{combo}-{i}",
                    TeamMemberID = tm.TeamMemberID,
                    TeamMemberNickname = string.IsNullOrEmpty(tm.NickName) ? tm.FirstName : tm.NickName,
                    TeamMemberImage = c.Link(tm.Imageurl),
                    Price = l.Price,
                    RoomID = ""
                };
            }).ToList();
        }).ToList();
        return Reply.Ok(new { Slots = slots }, slots.Count > 0 ? "Success" : "No appointments can be found");
    }

    // ---- deposits ----

    static string QuoteReply(Ctx c, SeedSalon salon, List<Want> wants, string promo)
    {
        var q = Slots.Price(c.Store, salon, wants.Select(w => (w.Svc, TmOrNull(salon, w.Tm))).ToList(), promo);
        return Reply.Ok(new
        {
            AutoDiscount = q.Discount,
            DepositAmount = q.Deposit,
            FullAmount = q.Full,
            Discountdescription = q.Description,
            IsSetupFlow = false,
            ShowKlarnaButton = salon.EnablePayment && salon.KlarnaPayments && q.Full > 30
        });
    }

    static string GetDepositAmountExpress(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var wants = Wants(c.Store, BookingItems(ParseJson(c.F("items"), "items")), false);
        return QuoteReply(c, salon, wants, c.F("promocode"));
    }

    // ---- bookings ----

    /// <summary>
    /// Books without payment: only when no deposit is due, or when moving an existing booking (its deposit moves with it).
    /// Services that need a deposit go through the payment endpoints.
    /// </summary>
    static string MakeBooking(Ctx c)
    {
        var st = c.Store;
        var root = ParseJson(c.F("selectedoptions"), "selectedoptions");
        var client = st.ClientById(c.F("clientid") ?? BookingClientId(root));
        var salon = st.Salon(c.Need("salonid"));
        var wants = Wants(st, BookingItems(root), true);
        Booking old = null;
        var rid = c.F("RescheduleID");
        if (!string.IsNullOrWhiteSpace(rid))
        {
            old = st.Bookings.FirstOrDefault(b => b.BookingID == rid.Trim()) ?? throw new ApiError("The booking to reschedule was not found");
            if (old.ClientID != client.Cid) throw new ApiError("The booking to reschedule belongs to another client");
            if (old.Cancelled) throw new ApiError("The booking to reschedule has been cancelled");
            if (old.Lines.Min(l => l.Start) <= Clock.Now) throw new ApiError("A booking that has started cannot be rescheduled");
        }
        var booking = Place(st, salon, client, wants, c.F("promocode"), c.F("memo"), old);
        if (old == null)
        {
            var q = Slots.Price(st, salon, booking.Lines.Select(l => (st.Service(l.ServiceID), salon.Team.First(t => t.TeamMemberID == l.TeamMemberID))).ToList(), c.F("promocode"));
            if (q.Deposit > 0) throw new ApiError($"A deposit of {st.Money(q.Deposit)} is needed to book; please pay the deposit to confirm");
        }
        else
        {
            old.Cancelled = true;
            booking.Paid = old.Paid;
            if (string.IsNullOrEmpty(booking.Memo)) booking.Memo = old.Memo;
        }
        st.Bookings.Add(booking);
        client.IsNewClient = false;
        return Reply.Ok(new { Result = booking.BookingID });
    }

    public static object BookingJson(Ctx c, Booking b)
    {
        var st = c.Store;
        var salon = st.Catalog.Salons.FirstOrDefault(s => s.SalonID == b.SalonID);
        double outstanding = Math.Max(0, b.Total - b.Paid);
        if (!string.IsNullOrEmpty(b.OrderID) && st.Orders.TryGetValue(b.OrderID, out var order)) outstanding += order.Unpaid;
        return new
        {
            b.BookingID,
            OrderID = b.OrderID ?? "",
            AmountToPay = Math.Round(outstanding, 2),
            Salon = salon?.Name ?? "",
            b.SalonID,
            BookingDateTimeStamp = Clock.Unix(b.Lines.Min(l => l.Start)),
            Memo = b.Memo,
            BookingLines = b.Lines.OrderBy(l => l.Start).Select(l =>
            {
                var tm = salon?.Team.FirstOrDefault(t => t.TeamMemberID == l.TeamMemberID);
                var svc = st.Catalog.Services.FirstOrDefault(s => s.ServiceId == l.ServiceID);
                return new
                {
                    BookingLineId = l.LineID,
                    Description = svc?.Service ?? l.ServiceID,
                    TeamMember = tm == null ? "" : (string.IsNullOrEmpty(tm.NickName) ? tm.FirstName : tm.NickName),
                    TMImageURL = c.Link(tm?.Imageurl),
                    StartTimeStamp = Clock.Unix(l.Start),
                    EndTimeStamp = Clock.Unix(l.End),
                    l.ServiceID,
                    l.TeamMemberID,
                    l.Price
                };
            }).ToList()
        };
    }

    static string GetMyBookings(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var bookings = st.Bookings.Where(b => b.ClientID == client.Cid && !b.Cancelled && b.Lines.Count > 0).Select(b => BookingJson(c, b)).ToList();
        var sundries = st.Orders.Values.Where(o => o.ClientID == client.Cid)
            .SelectMany(o => o.Items.Select(i => new { o.OrderID, i.SundriesID, i.Title, i.Quantity, StatusD = i.Status, i.Price })).ToList();
        return Reply.Ok(new { Bookings = bookings, Sundries = sundries });
    }

    static Booking FindBooking(Store st, string id) =>
        st.Bookings.FirstOrDefault(b => b.BookingID == id) ?? throw new ApiError("Booking not found");

    static string CancelBooking(Ctx c)
    {
        var st = c.Store;
        var b = FindBooking(st, c.Need("bookingid"));
        if (b.Cancelled) throw new ApiError("This booking has already been cancelled");
        var salon = st.Salon(b.SalonID);
        if (!salon.IsCancelOnlineBookings) throw new ApiError($"{salon.Name} does not take cancellations online; please call the salon on {salon.PhoneNumber}");
        if (b.Lines.Min(l => l.Start) <= Clock.Now) throw new ApiError("A booking that has started cannot be cancelled");
        b.Cancelled = true;
        return Reply.Ok(new { Message = "Booking cancelled" }, "Booking cancelled");
    }

    /// <summary>The booking's services and members again; a member who has left or no longer does the service becomes "0" (anyone).</summary>
    static string RebookBooking(Ctx c)
    {
        var st = c.Store;
        var b = FindBooking(st, c.Need("bookingid"));
        var salon = st.Salon(b.SalonID);
        var services = b.Lines.OrderBy(l => l.Start)
            .Where(l => st.Catalog.Services.Any(s => s.ServiceId == l.ServiceID) && st.Offers(salon, st.Service(l.ServiceID)))
            .Select(l =>
            {
                var tm = salon.Team.FirstOrDefault(t => t.TeamMemberID == l.TeamMemberID);
                bool keep = tm != null && Store.Does(tm, st.Service(l.ServiceID));
                return new { l.ServiceID, TeamMemberID = keep ? l.TeamMemberID : "0", b.SalonID };
            }).ToList();
        return Reply.Ok(new { Services = services, AllowSalonChange = false });
    }

    /// <summary>Records the visit on today's booking at the salon (opens its order) when the client is close enough and it is time.</summary>
    static string CheckMeIn(Ctx c)
    {
        var st = c.Store;
        var client = st.ClientById(c.Need("clientid"));
        var salon = st.Salon(c.Need("salonid"));
        var dtext = (c.F("distance") ?? "").Trim();
        if (!double.TryParse(dtext, NumberStyles.Float, CultureInfo.InvariantCulture, out var distance)
            && !double.TryParse(dtext.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out distance))
            throw new ApiError("The distance from the salon is missing");
        if (distance > salon.CheckInRadiusMetres) throw new ApiError($"You are {distance:F0} m from {salon.Name}; please check in when you are at the salon");
        var now = Clock.Now;
        var booking = st.Bookings.Where(b => b.ClientID == client.Cid && b.SalonID == salon.SalonID && !b.Cancelled && b.Lines.Min(l => l.Start).Date == now.Date)
            .OrderBy(b => b.Lines.Min(l => l.Start))
            .FirstOrDefault(b => now >= b.Lines.Min(l => l.Start).AddMinutes(-40) && now <= b.Lines.Max(l => l.End).AddMinutes(60))
            ?? throw new ApiError($"There is no booking at {salon.Name} to check in to right now");
        if (string.IsNullOrEmpty(booking.OrderID))
        {
            var order = new Order { OrderID = Store.NewId("ORD"), ClientID = client.Cid, SalonID = salon.SalonID, BookingID = booking.BookingID };
            st.Orders[order.OrderID] = order;
            booking.OrderID = order.OrderID;
            booking.CheckedInAt = now;
            booking.CheckInDistance = distance;
        }
        return Reply.Ok(new { booking.OrderID, booking.BookingID }, "Checked in");
    }

    // ---- sundries orders ----

    static List<OrderItem> SundryItems(Store st, SeedSalon salon, string data)
    {
        var items = new List<OrderItem>();
        foreach (var raw in data.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            var id = raw.Trim();
            var s = st.Catalog.Sundries.FirstOrDefault(x => x.SundriesID == id) ?? throw new ApiError($"Product {id} not found");
            if (!(salon.Sundries.Contains("*") || salon.Sundries.Contains(id))) throw new ApiError($"{s.Title} is not sold at {salon.Name}");
            var existing = items.FirstOrDefault(i => i.SundriesID == id);
            if (existing != null) existing.Quantity++;
            else items.Add(new OrderItem { SundriesID = id, Title = s.Title, Quantity = 1, Price = s.RRP });
        }
        if (items.Count == 0) throw new ApiError("No products chosen");
        return items;
    }

    static string MakeNewSundriesOrder(Ctx c)
    {
        var st = c.Store;
        var salon = st.Salon(c.Need("salonid"));
        var cid = c.F("clientid");
        if (!string.IsNullOrEmpty(cid)) st.ClientById(cid);
        var order = new Order { OrderID = Store.NewId("ORD"), ClientID = cid ?? "", SalonID = salon.SalonID, Items = SundryItems(st, salon, c.Need("data")) };
        st.Orders[order.OrderID] = order;
        return Reply.Ok(new { order.OrderID, Amount = order.Unpaid });
    }

    static string AddSundriesToOrder(Ctx c)
    {
        var st = c.Store;
        var id = c.Need("orderid");
        if (!st.Orders.TryGetValue(id, out var order)) throw new ApiError("Order not found");
        var cid = c.F("clientid");
        if (!string.IsNullOrEmpty(order.ClientID) && !string.IsNullOrEmpty(cid) && order.ClientID != cid) throw new ApiError("This order belongs to another client");
        var salon = st.Salon(order.SalonID);
        foreach (var item in SundryItems(st, salon, c.Need("data")))
        {
            var existing = order.Items.FirstOrDefault(i => i.SundriesID == item.SundriesID && i.Status == item.Status);
            if (existing != null) existing.Quantity += item.Quantity;
            else order.Items.Add(item);
        }
        order.Paid = false;
        return Reply.Ok(new { order.OrderID, Amount = order.Unpaid });
    }
}
