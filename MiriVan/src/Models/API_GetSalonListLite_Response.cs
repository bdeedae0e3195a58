/*
 * Lightweight salon list response: each APISalonLite holds an ID, name, coordinates, image link
 * and a numeric Distance, which DistanceFromUser turns into text.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetSalonListLite_Response : BASE_API_Response
    {
        public APISalonLiteList Data { get; set; }
    }

    public class APISalonLiteList : BASE_API_Data
    {
        public List<APISalonLite> Salons { get; set; }
    }

    public class APISalonLite
    {
		public string SalonID { get; set; }
		public string Name { get; set; }
		public double GeocodeLatitude { get; set; }
		public double GeocodeLongitude { get; set; }
		public string ImageLink { get; set; }
		public double Distance { get; set; }

		/// <summary>
		/// Fixed-point text plus the unit, e.g. a Distance of 3.456 gives "3.46 miles" in a culture
		/// that uses two decimals.
		/// </summary>
		public string DistanceFromUser => Distance.ToString("F") + " miles";
	}
}
