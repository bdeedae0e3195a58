// Stand-in for the salon's booking server: endpoint table, tokens, and the core data (settings, salons, team, services, courses, sundries, gift-card denominations).
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace BookingServer;

public static partial class Api
{
    static readonly Dictionary<string, Func<Ctx, string>> Endpoints = new(StringComparer.OrdinalIgnoreCase)
    {
        ["getLastUpdatedDate"] = GetLastUpdatedDate,
        ["GetSettings"] = GetSettings,
        ["GetSalonListLite"] = GetSalonListLite,
        ["GetSalonTeamForSalonID"] = GetSalonTeam,
        ["GetServices"] = GetServices,
        ["GetCourses"] = GetCourses,
        ["GetSundriesforSalon"] = GetSundries,
        ["GetSundriesCategories"] = GetSundriesCategories,
        ["GetMyDenominations"] = GetMyDenominations,
        ["getServicesforTeamMember"] = GetServicesForTeamMember,
        ["GetTeamMembersForService"] = GetTeamMembersForService,
        ["FindAppointmentsSmallData"] = FindAppointments,
        ["GetDepositAmountExpress"] = GetDepositAmountExpress,
        ["MakeBooking"] = MakeBooking,
        ["GetMyBookings"] = GetMyBookings,
        ["CancelBooking"] = CancelBooking,
        ["RebookBooking"] = RebookBooking,
        ["CheckMeIn"] = CheckMeIn,
        ["MakeNewSundriesOrder"] = MakeNewSundriesOrder,
        ["AddsundriesToOrder"] = AddSundriesToOrder,
        ["GetStripeCards"] = Billing.GetStripeCards,
        ["MakePayment"] = Billing.MakePayment,
        ["PayforOrder"] = Billing.PayForOrder,
        ["ProcessKlarnaTransactions"] = Billing.ProcessKlarna,
        ["CreateShortURL"] = Billing.CreateShortUrl,
        ["BuyAGiftCard"] = Billing.BuyAGiftCard,
        ["SendMyGC"] = SendMyGC,
        ["RateIt"] = RateIt,
        ["LogmeIn"] = LogIn,
        ["Register"] = Register,
        ["GetMyDetails"] = GetMyDetails,
        ["SaveMyDetails"] = SaveMyDetails,
        ["forgetme"] = ForgetMe,
        ["ForgotPassword"] = ForgotPassword,
        ["GetMyLCards"] = GetMyLCards,
        ["SendQRCode"] = SendQRCode,
        ["GetMyGiftCards"] = GetMyGiftCards,
        ["GetProductsLink"] = GetProductsLink,
        ["GetAddressesForPostcode"] = GetAddressesForPostcode,
        ["getSalonsNearby"] = SalonDirectory.GetSalonsNearby,
        ["GettokenIDforSalon"] = SalonDirectory.GetTokenIdForSalon,
    };

    static readonly HashSet<string> DirectoryCalls = new(StringComparer.OrdinalIgnoreCase) { "getSalonsNearby", "GettokenIDforSalon" };

    public static string Dispatch(Ctx c)
    {
        if (!Endpoints.TryGetValue(c.Endpoint, out var handler))
            throw new ApiError($"Unknown endpoint {c.Endpoint}");
        lock (c.Store.Lock)
        {
            var tenant = c.Store.Catalog.Tenant;
            if (DirectoryCalls.Contains(c.Endpoint))
            {
                var token = c.F("bsgtokenid");
                if (string.IsNullOrEmpty(token) || (tenant.DirectoryTokenIDs.Count > 0 && !tenant.DirectoryTokenIDs.Contains(token)))
                    throw new ApiError("Invalid directory token");
            }
            else
            {
                var token = c.F("tokenid");
                if (string.IsNullOrEmpty(token) || (tenant.TokenIDs.Count > 0 && !tenant.TokenIDs.Contains(token)))
                    throw new ApiError("Invalid token");
            }
            return handler(c);
        }
    }

    // ---- cached data ----

    static string GetLastUpdatedDate(Ctx c)
    {
        var r = c.Store.RefreshedOn;
        return Reply.Ok(new
        {
            RefreshedOn = r.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
            RefreshedOnString = r.ToString("d MMMM yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            Blue = false
        });
    }

    static readonly string[] LinkSettings = { "LogoImage", "BackgroundImage", "GiftcardImage", "TermsLink", "PrivacyLink", "ShopLink" };

    static string GetSettings(Ctx c)
    {
        var s = (JObject)c.Store.Catalog.Settings.DeepClone();
        foreach (var name in LinkSettings)
            if (s[name] is JValue v && v.Type == JTokenType.String) s[name] = c.Link((string)v);
        s["Error"] = "";
        return Reply.Ok(s);
    }

    static string GetSalonListLite(Ctx c)
    {
        var salons = c.Store.Catalog.Salons.Select(s => new
        {
            s.SalonID,
            s.Name,
            s.GeocodeLatitude,
            s.GeocodeLongitude,
            ImageLink = c.Link(s.ImageLink),
            Distance = 0.0
        }).ToList();
        return Reply.Ok(new { Salons = salons });
    }

    /// <summary>The team call answers with exactly the asked salon; without a salon ID it answers with the first salon.</summary>
    static string GetSalonTeam(Ctx c)
    {
        var id = c.F("salonid");
        var salon = string.IsNullOrEmpty(id) ? c.Store.Catalog.Salons[0] : c.Store.Salon(id.Trim());
        return Reply.Ok(new { Salons = new[] { SalonJson(c, salon) } });
    }

    static object SalonJson(Ctx c, SeedSalon s) => new
    {
        s.SalonID,
        s.Name,
        s.Address1,
        s.Address2,
        s.Address3,
        s.Address4,
        s.PostCode,
        s.PhoneNumber,
        s.EmailAddress,
        s.GeocodeLatitude,
        s.GeocodeLongitude,
        ImageLink = c.Link(s.ImageLink),
        HasImage = !string.IsNullOrEmpty(s.ImageLink) && !s.ImageLink.Contains("noimage"),
        AboutUs = s.AboutUs ?? "",
        SocialLinks = s.SocialLinks ?? "",
        OnlineBookingsBookingScreenMessage = s.OnlineBookingsBookingScreenMessage ?? "",
        s.EnablePayment,
        s.KlarnaPayments,
        s.IsCancelOnlineBookings,
        s.spid,
        SalonOpeningTime = string.Join(",", s.OpeningHours.Select(kv => $"{kv.Key}: {FormatHours(kv.Value)}")),
        Team = s.Team.OrderBy(t => t.AppointmentBookOrder).Select(t => TeamMemberJson(c, t)).ToList()
    };

    static string FormatHours(string hours)
    {
        var h = Slots.Hours(hours);
        return h == null ? "Closed" : $"{h.Value.open:hh\\:mm} - {h.Value.close:hh\\:mm}";
    }

    static object TeamMemberJson(Ctx c, SeedTeamMember t) => new
    {
        t.TeamMemberID,
        t.FirstName,
        t.LastName,
        NickName = t.NickName ?? "",
        PublicNotes = t.PublicNotes ?? "",
        Imageurl = c.Link(t.Imageurl),
        t.AppointmentBookOrder,
        t.Disablenewclientbookingonline
    };

    static object ServiceJson(Ctx c, SeedService s) => new
    {
        s.ServiceId,
        s.Service,
        s.Category,
        s.CategoryID,
        CategoryImage = c.Link(s.CategoryImage),
        s.SubCategory,
        s.SubCategoryID,
        SubCategoryImage = c.Link(s.SubCategoryImage),
        s.SubCategorySequence,
        ServiceInfo = s.ServiceInfo ?? $"{s.DurationMinutes} mins",
        DefaultPrice = s.Price.ToString("F2", CultureInfo.InvariantCulture),
        UpgradeServiceID = s.UpgradeServiceID ?? "",
        s.NotBookableByItself,
        ServiceImage = c.Link(s.ServiceImage),
        ServiceDescription = s.ServiceDescription ?? "",
        s.SkinTestRequired,
        UpgradeServices = s.UpgradeServices,
        MandatoryServices = s.MandatoryServices.Count > 0 ? s.MandatoryServices : null,
        MandataroryServiceFor = ""
    };

    static object QuestionsJson(Ctx c) =>
        c.Store.Catalog.Questions.OrderBy(q => q.Sequence).Select(q => new { q.id, q.Question, q.Sequence, q.Answer, UserAnswer = false, NotAnswered = true }).ToList();

    static string GetServices(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var services = c.Store.SalonServices(salon).Where(s => c.Store.Eligible(salon, s).Count > 0).OrderBy(s => s.SubCategorySequence).Select(s => ServiceJson(c, s)).ToList();
        return Reply.Ok(new { salon.SalonID, Services = services, Questions = QuestionsJson(c) });
    }

    static string GetServicesForTeamMember(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var tmId = c.Need("tmid");
        var tm = salon.Team.FirstOrDefault(t => t.TeamMemberID == tmId) ?? throw new ApiError("Team member not found");
        var services = c.Store.SalonServices(salon).Where(s => Store.Does(tm, s)).OrderBy(s => s.SubCategorySequence).Select(s => ServiceJson(c, s)).ToList();
        if (services.Count == 0) throw new ApiError($"{tm.FirstName} has no services that can be booked online");
        return Reply.Ok(new { salon.SalonID, Services = services, Questions = QuestionsJson(c) });
    }

    static string GetTeamMembersForService(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var svc = c.Store.Service(c.Need("serviceid"));
        var tms = c.Store.Eligible(salon, svc).Select(t => new
        {
            t.TeamMemberID,
            TeamMember = t.FirstName,
            ImageLink = c.Link(t.Imageurl),
            Duration = svc.DurationMinutes,
            Price = c.Store.Money(Store.PriceFor(svc, t)),
            Order = t.AppointmentBookOrder,
            t.Disablenewclientbookingonline
        }).ToList();
        return Reply.Ok(new { TeamMembers = tms });
    }

    static string GetCourses(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var courses = c.Store.Catalog.Courses.Select(x => new { x.CourseID, x.Description, x.DetailedDescription, x.DefaultPrice, x.CourseQuantity }).ToList();
        return Reply.Ok(new { KlarnaCourse = c.Store.Catalog.KlarnaCourse && salon.KlarnaPayments, Spid = salon.spid ?? "", Courses = courses });
    }

    static string GetSundries(Ctx c)
    {
        var salon = c.Store.Salon(c.Need("salonid"));
        var list = c.Store.Catalog.Sundries.Where(s => salon.Sundries.Contains("*") || salon.Sundries.Contains(s.SundriesID))
            .Select(s => new { s.SundriesID, s.Title, s.Description, s.SundriesCategoryID, s.RRP, Image = c.Link(s.Image) }).ToList();
        return Reply.Ok(new { Sundries = list });
    }

    static string GetSundriesCategories(Ctx c)
    {
        var list = c.Store.Catalog.SundriesCategories.Select(s => new { s.SundriesCategoryID, s.Title, Image = c.Link(s.Image) }).ToList();
        return Reply.Ok(new { SundriesCategories = list });
    }

    static string GetMyDenominations(Ctx c)
    {
        var g = c.Store.Catalog.GiftCards;
        var list = g.Denominations.OrderBy(d => d.Sequence).Select(d => new { d.GCDenominationId, d.ActualValue, d.FaceValue, d.Sequence }).ToList();
        return Reply.Ok(new { GiftcardTandC = g.GiftcardTandC ?? "", Denomination = list });
    }
}
