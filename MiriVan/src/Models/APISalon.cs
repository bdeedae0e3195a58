using System.Collections.Generic;

namespace MiriVan.Models
{
    /// <summary>
    /// A salon with its contact details, opening times, payment options and team.
    /// </summary>
    public class APISalon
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
        public string AboutUs { get; set; }
        /// <summary>
        /// Comma-separated links to the salon's pages.
        /// </summary>
        public string SocialLinks { get; set; }
        /// <summary>
        /// Comma-separated opening times, one entry a day.
        /// </summary>
        public string SalonOpeningTime { get; set; }
        public double GeocodeLatitude { get; set; }
        public double GeocodeLongitude { get; set; }
        public string ImageLink { get; set; }
        public bool HasImage { get; set; }
        public bool EnablePayment { get; set; }
        public bool KlarnaPayments { get; set; }
        public bool IsCancelOnlineBookings { get; set; }
        public string OnlineBookingsBookingScreenMessage { get; set; }
        public string spid { get; set; }
        public List<TeamMember> Team { get; set; }
    }
}
