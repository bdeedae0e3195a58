/*
 * Data model for one sundry, with its price as display text built from RRP.
 */
using static MiriVan.Services.Constants;

namespace MiriVan.Models
{
    /// <summary>
    /// A product the salon sells alongside its services.
    /// </summary>
    public class API_Sundry
    {
        public string SundriesID { get; set; }
        public string SundriesCategoryID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public double RRP { get; set; }
        /// <summary>
        /// Puts the currency text from AppConstants before RRP formatted with "F" in the phone's
        /// culture. For example, 12.5 gives the currency followed by 12.50 where the culture uses
        /// two decimals.
        /// </summary>
        public string FormattedPrice { get { return AppConstants.GetCurrency() + RRP.ToString("F"); } }
    }
}
