/*
 * Nearby salon search response; its data lists JALMETRA_SalonNearby entries on top of
 * BASE_API_Data.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class JALMETRA_FindSalonsNearby_APIResponse : BASE_API_Response
    {
        public JALMETRA_FindSalonsNearby_APIData Data { get; set; }
    }

    public class JALMETRA_FindSalonsNearby_APIData : BASE_API_Data
    {
        public List<JALMETRA_SalonNearby> Salons { get; set; }
    }
}
