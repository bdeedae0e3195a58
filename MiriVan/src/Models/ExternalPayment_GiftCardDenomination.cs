/*
 * One gift card denomination: ID, face and actual value, name, description, DMImageURL, and
 * validity bounds stored as int rather than DateTime.
 */
namespace MiriVan.Models
{
    public class ExternalPayment_GiftCardDenomination
    {
        public string GCDenominationId { get; set; }
        public double FaceValue { get; set; }
        public double ActualValue { get; set; }
        public int ValidFromDate { get; set; }
        public int ValidToDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DMImageURL { get; set; }
    }
}
