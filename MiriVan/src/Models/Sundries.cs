/*
 * Groups sundries categories with an Error string.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class Sundries
    {
        public string Error { get; set; }
       public List<SundriesCategory> SundriesCategories { get; set; }
    }
}
