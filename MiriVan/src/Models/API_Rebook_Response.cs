/*
 * Rebook response listing services, each with its service, team member and salon IDs, plus an
 * AllowSalonChange flag.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
	public class API_Rebook_Response : BASE_API_Response
	{
		public API_Rebook_Data Data { get; set; }
	}

	public class API_Rebook_Data : BASE_API_Data
	{
		public List<API_Rebook_Service> Services { get; set; }
		public bool AllowSalonChange { get; set; }
	}

	public class API_Rebook_Service
	{
		public string ServiceID { get; set; }
		public string TeamMemberID { get; set; }
		public string SalonID { get; set; }
	}
}
