/*
 * Wraps course lines in a lowercase courses list.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class ExternalPayment_CourseItems
    {
       public List<ExternalPayment_CourseItem> courses { get; set; }


    }
}
