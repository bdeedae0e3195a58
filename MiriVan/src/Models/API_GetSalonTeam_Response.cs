/*
 * Response whose Data wraps a list of APISalon, plus the Error string it inherits from
 * BASE_API_Data.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetSalonTeam_Response : BASE_API_Response
    {
        public APISalonList Data { get; set; }
    }

	public class APISalonList : BASE_API_Data
	{
		public List<APISalon> Salons { get; set; }
	}
}
