// Stand-in for the salon's booking server: the shape of seed.json (catalogue, one tenant, salons, clients).
using Newtonsoft.Json.Linq;

namespace BookingServer;

public class Seed
{
    public SeedTenant Tenant { get; set; } = new SeedTenant();
    /// <summary>Sent as GetSettings' Data, field for field (APISettings); links that are not absolute are made absolute against the server's address.</summary>
    public JObject Settings { get; set; } = new JObject();
    public List<SeedSalon> Salons { get; set; } = new();
    public List<SeedService> Services { get; set; } = new();
    public List<SeedQuestion> Questions { get; set; } = new();
    public List<SeedCourse> Courses { get; set; } = new();
    public bool KlarnaCourse { get; set; }
    public List<SeedSundry> Sundries { get; set; } = new();
    public List<SeedSundriesCategory> SundriesCategories { get; set; } = new();
    public SeedGiftCards GiftCards { get; set; } = new SeedGiftCards();
    public List<SeedPromo> PromoCodes { get; set; } = new();
    public List<SeedPostcode> Postcodes { get; set; } = new();
    public List<SeedLoyaltyCard> LoyaltyCards { get; set; } = new();
    public List<SeedClient> Clients { get; set; } = new();
}

public class SeedTenant
{
    public string AccountCode { get; set; }
    public string AppName { get; set; }
    /// <summary>Accepted tokenid values; empty accepts any non-empty token.</summary>
    public List<string> TokenIDs { get; set; } = new();
    /// <summary>Accepted bsgtokenid values for the salon directory calls; empty accepts any non-empty token.</summary>
    public List<string> DirectoryTokenIDs { get; set; } = new();
}

public class SeedSalon
{
    public string SalonID { get; set; }
    public string Name { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string Address3 { get; set; }
    public string Address4 { get; set; }
    public string PostCode { get; set; }
    public string PhoneNumber { get; set; }
    public string EmailAddress { get; set; }
    public double GeocodeLatitude { get; set; }
    public double GeocodeLongitude { get; set; }
    public string ImageLink { get; set; }
    public string AboutUs { get; set; }
    public string SocialLinks { get; set; }
    public string OnlineBookingsBookingScreenMessage { get; set; }
    public bool EnablePayment { get; set; }
    public bool KlarnaPayments { get; set; }
    public bool IsCancelOnlineBookings { get; set; }
    public string spid { get; set; }
    public string TokenID { get; set; }
    /// <summary>Day name to "HH:mm-HH:mm" or "Closed"; the order given is the order shown.</summary>
    public Dictionary<string, string> OpeningHours { get; set; } = new();
    public int SlotIntervalMinutes { get; set; } = 30;
    /// <summary>Check-in is refused beyond this many metres.</summary>
    public double CheckInRadiusMetres { get; set; } = 500;
    /// <summary>Service IDs offered here; "*" offers every service.</summary>
    public List<string> Services { get; set; } = new() { "*" };
    public List<string> Sundries { get; set; } = new() { "*" };
    public List<SeedTeamMember> Team { get; set; } = new();
}

public class SeedTeamMember
{
    public string TeamMemberID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string NickName { get; set; }
    public string PublicNotes { get; set; }
    public string Imageurl { get; set; }
    public double AppointmentBookOrder { get; set; }
    public bool Disablenewclientbookingonline { get; set; }
    public List<string> DaysOff { get; set; } = new();
    /// <summary>Service IDs this member does; "*" for all the salon offers.</summary>
    public List<string> Services { get; set; } = new() { "*" };
    /// <summary>Service ID to this member's price, where it differs from the service's.</summary>
    public Dictionary<string, double> Prices { get; set; } = new();
}

public class SeedService
{
    public string ServiceId { get; set; }
    public string Service { get; set; }
    public string Category { get; set; }
    public string CategoryID { get; set; }
    public string CategoryImage { get; set; }
    public string SubCategory { get; set; }
    public string SubCategoryID { get; set; }
    public string SubCategoryImage { get; set; }
    public int SubCategorySequence { get; set; }
    public string ServiceInfo { get; set; }
    public string ServiceDescription { get; set; }
    public string ServiceImage { get; set; }
    public double Price { get; set; }
    public int DurationMinutes { get; set; }
    /// <summary>Share of this service's price taken as a deposit when booking.</summary>
    public double DepositPercent { get; set; }
    public bool SkinTestRequired { get; set; }
    public bool NotBookableByItself { get; set; }
    public string UpgradeServiceID { get; set; }
    public List<string> UpgradeServices { get; set; } = new();
    public List<string> MandatoryServices { get; set; } = new();
}

public class SeedQuestion
{
    public string id { get; set; }
    public string Question { get; set; }
    public int Sequence { get; set; }
    public bool Answer { get; set; }
}

public class SeedCourse
{
    public string CourseID { get; set; }
    public string Description { get; set; }
    public string DetailedDescription { get; set; }
    public double DefaultPrice { get; set; }
    public int CourseQuantity { get; set; }
}

public class SeedSundry
{
    public string SundriesID { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string SundriesCategoryID { get; set; }
    public double RRP { get; set; }
    public string Image { get; set; }
}

public class SeedSundriesCategory
{
    public string SundriesCategoryID { get; set; }
    public string Title { get; set; }
    public string Image { get; set; }
}

public class SeedGiftCards
{
    public string GiftcardTandC { get; set; }
    public int ValidityMonths { get; set; } = 12;
    public List<SeedDenomination> Denominations { get; set; } = new();
}

public class SeedDenomination
{
    public string GCDenominationId { get; set; }
    public double FaceValue { get; set; }
    public double ActualValue { get; set; }
    public int Sequence { get; set; }
}

public class SeedPromo
{
    public string Code { get; set; }
    public string Description { get; set; }
    public double PercentOff { get; set; }
    public double AmountOff { get; set; }
    public double MinimumSpend { get; set; }
    /// <summary>Salons the code is good at; empty for all.</summary>
    public List<string> SalonIDs { get; set; } = new();
    /// <summary>Last day the code is good for (yyyy-MM-dd); empty for no end.</summary>
    public string ValidUntil { get; set; }
}

public class SeedPostcode
{
    public string PostCode { get; set; }
    public string Town { get; set; }
    public string PostalCounty { get; set; }
    public string TraditionalCounty { get; set; }
    public List<SeedAddress> Addresses { get; set; } = new();
}

public class SeedAddress
{
    public string Address1 { get; set; }
    public string Address2 { get; set; }
}

public class SeedLoyaltyCard
{
    public string LoyaltyCardID { get; set; }
    public string LoyaltyCardName { get; set; }
    /// <summary>A salon ID, or "ALL" for every salon.</summary>
    public string SalonID { get; set; }
    public int TotalStampCount { get; set; }
    public int ValidityinDays { get; set; }
    public string PromotionText1 { get; set; }
    public int PromotionStamp1 { get; set; }
    public string PromotionText2 { get; set; }
    public int PromotionStamp2 { get; set; }
    public string PromotionText3 { get; set; }
    public int PromotionStamp3 { get; set; }
    public string PromotionText4 { get; set; }
    public int PromotionStamp4 { get; set; }
    /// <summary>Codes printed at the salon's till; a scan of one adds a stamp to this card.</summary>
    public List<string> QRCodes { get; set; } = new();
}

public class SeedClient
{
    public string Cid { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Mobile { get; set; }
    public bool EmailOptout { get; set; }
    public bool SmsOptout { get; set; }
    public int BYear { get; set; }
    public int BMonth { get; set; }
    public int BDay { get; set; }
    public string Address1 { get; set; }
    public string Address2 { get; set; }
    public string Town { get; set; }
    public string County { get; set; }
    public string Postcode { get; set; }
    public string Clientimage { get; set; }
    public int PointsBalance { get; set; }
    public bool IsNewClient { get; set; }
    public Dictionary<string, int> Stamps { get; set; } = new();
    public List<SeedClientGiftCard> GiftCards { get; set; } = new();
    public List<SeedClientBooking> Bookings { get; set; } = new();
}

public class SeedClientGiftCard
{
    public string Reference { get; set; }
    public double Value { get; set; }
    public double Balance { get; set; }
    public int ValidFromDaysAgo { get; set; }
    public int ValidForMonths { get; set; } = 12;
    public string Notes { get; set; }
}

/// <summary>A booking placed relative to the day the server starts.</summary>
public class SeedClientBooking
{
    public string BookingID { get; set; }
    public string SalonID { get; set; }
    public int DaysFromToday { get; set; }
    public string Start { get; set; }
    public List<SeedBookingLine> Lines { get; set; } = new();
    public string Memo { get; set; }
}

public class SeedBookingLine
{
    public string ServiceID { get; set; }
    public string TeamMemberID { get; set; }
}
