/*
 * A fixed table of eight countries, each with its region code and dialling code. It is read three
 * ways: the whole list in table order, a lookup by region code, and a lookup by country name. Both
 * lookups are exact, case-sensitive comparisons.
 */
using System.Collections.Generic;
using System.Linq;
using MiriVan.Models;

namespace MiriVan.Utils
{
    /// <summary>
    /// The countries offered for the mobile number's dialling code, looked up by region code or by
    /// name; a failed lookup gives a CountryModel whose CountryName is "error".
    /// </summary>
    public static class CountryUtils
    {
        /// <summary>
        /// The region code is stored beside each country rather than in CountryModel. The table is
        /// built once, and every call hands out the same CountryModel objects, so changing one that
        /// a lookup returned changes it for every later caller.
        /// </summary>
        private static readonly List<(string Region, CountryModel Country)> Countries = new List<(string, CountryModel)>
        {
            ("GB", new CountryModel { CountryName = "United Kingdom", CountryCode = "44" }),
            ("IE", new CountryModel { CountryName = "Ireland", CountryCode = "353" }),
            ("US", new CountryModel { CountryName = "United States", CountryCode = "1" }),
            ("FR", new CountryModel { CountryName = "France", CountryCode = "33" }),
            ("DE", new CountryModel { CountryName = "Germany", CountryCode = "49" }),
            ("ES", new CountryModel { CountryName = "Spain", CountryCode = "34" }),
            ("IT", new CountryModel { CountryName = "Italy", CountryCode = "39" }),
            ("AU", new CountryModel { CountryName = "Australia", CountryCode = "61" }),
        };

        public static List<CountryModel> GetCountries()
        {
            // Builds a new list on each call, so a caller can reorder or trim it without touching
            // the table.
            return Countries.Select(c => c.Country).ToList();
        }

        public static CountryModel GetCountryModelByRegion(string region)
        {
            var match = Countries.FirstOrDefault(c => c.Region == region);
            // With no match, FirstOrDefault gives the default tuple, whose Country is null, and
            // that brings in the fallback. For example, "NZ" or null both give a CountryModel
            // named error.
            return match.Country ?? new CountryModel { CountryName = "error" };
        }

        public static CountryModel GetCountryModelByName(string name)
        {
            return Countries.Select(c => c.Country).FirstOrDefault(c => c.CountryName == name) ?? new CountryModel { CountryName = "error" };
        }
    }
}
