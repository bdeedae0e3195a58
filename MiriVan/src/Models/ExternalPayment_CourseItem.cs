/*
 * One course line: quantity, short and detailed descriptions, course ID, default price and a flag
 * for showing the detailed text.
 */
namespace MiriVan.Models
{
    public class ExternalPayment_CourseItem
    {
        public string Description { get; set; }
        public int CourseQuantity { get; set; }
        public string DetailedDescription { get; set; }
        public string CourseID { get; set; }
        public double DefaultPrice { get; set; }
        public bool showDetailedDescription { get; set; }
    }
}
