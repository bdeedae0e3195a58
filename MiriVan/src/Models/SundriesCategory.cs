/*
 * Extends API_SundriesCategory with the list of sundries in that category.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class SundriesCategory : API_SundriesCategory
    {
       public List<API_Sundry> Sundries { get; set; }
    }
}
