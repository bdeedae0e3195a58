/*
 * Data shapes for two API replies: one lists a salon's services together with its questions, the
 * other lists courses with a Klarna flag and an Spid value. Each response wraps its payload in a
 * Data property built on shared base types. Service prices arrive as text and are parsed into a
 * number on every read of Price. Course prices are numbers, formatted with the app's currency
 * symbol for display.
 */
using static MiriVan.Services.Constants;
using System;
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetServices_Response : BASE_API_Response
    {
        public API_GetServices_Data Data { get; set; }
    }

    public class API_GetServices_Data : BASE_API_Data
    {
        public string SalonID { get; set; }
        public List<APIService> Services { get; set; }
        public List<APIQuestion> Questions { get; set; }
    }

    public class API_GetCourses_Response : BASE_API_Response
    {
        public API_GetCourses_Data Data { get; set; }
    }

    public class API_GetCourses_Data: BASE_API_Data
    {
        public bool KlarnaCourse { get; set; }
        public string Spid { get; set; }
        public List<APICourse> Courses { get; set; }
    }

    public class APICourse
    {
        public string Description { get; set; }
        public string DetailedDescription { get; set; }
        public string CourseID { get; set; }
        public double DefaultPrice { get; set; }
        public int CourseQuantity { get; set; }
        /// <summary>
        /// A price of zero or less shows as an empty string.
        /// </summary>
        public string FormattedPrice
        {
            get
            {
                // For example, 25 in a culture with two decimal places shows as the currency
                // symbol followed by 25.00.
                if (DefaultPrice > 0)
                    return AppConstants.GetCurrency() + DefaultPrice.ToString("F");
                return "";
            }
        }
    }

    public class APIService
    {
        public string ServiceId { get; set; }
        public string Service { get; set; }
        public string SubCategory { get; set; }
        public string SubCategoryID { get; set; }
        public string SubCategoryImage { get; set; }
        public int SubCategorySequence { get; set; }
        public string ServiceInfo { get; set; }
        /// <summary>
        /// Kept as raw text; Price re-parses it on each read rather than storing a number.
        /// </summary>
        public string DefaultPrice { get; set; }
        public double Price
        {
            get
            {
                return GetPrice();
            }
        }
        public string UpgradeServiceID { get; set; }
        public bool NotBookableByItself { get; set; }
        public string ServiceImage { get; set; }
        public string ServiceDescription { get; set; }
        public bool SkinTestRequired { get; set; }
        public string Category { get; set; }
        public string CategoryID { get; set; }
        public string CategoryImage { get; set; }
        public List<string> UpgradeServices { get; set; }
        public List<string> MandatoryServices { get; set; }
        public string MandataroryServiceFor { get; set; }
        /// <summary>
        /// A URL containing "noimage" counts as having no image.
        /// </summary>
        public bool HasImage => !string.IsNullOrEmpty(ServiceImage) && !ServiceImage.Contains("noimage");

        /// <summary>
        /// Skips one leading character that is not a digit or a dot, such as a currency sign, so
        /// "£12.50" parses as 12.5. Empty or unparseable text gives 0.
        /// </summary>
        double GetPrice()
        {
            try
            {
                // Throwing here sends empty text to the catch below, so it yields 0 like any other
                // failure.
                if (string.IsNullOrEmpty(DefaultPrice))
                    throw new Exception();
                string price = DefaultPrice;
                // Only the first character is checked, so a longer prefix fails: "GBP12" becomes
                // "BP12", TryParse rejects it, and the price is 0.
                if (!"0123456789.".Contains(DefaultPrice[0]))
                    price = DefaultPrice.Substring(1);
                // TryParse uses the current culture, so the accepted decimal separator depends on
                // device settings.
                var success = double.TryParse(price, out double result);
                if (!success)
                    throw new Exception();
                return result;
            }
            catch
            {
                return 0;
            }
        }
    }

    public class APIQuestion
    {
        public string Question { get; set; }
        public string id { get; set; }
        public int Sequence { get; set; }
        public bool Answer { get; set; }
        public bool UserAnswer { get; set; }
        public bool NotAnswered { get; set; }
    }
}
