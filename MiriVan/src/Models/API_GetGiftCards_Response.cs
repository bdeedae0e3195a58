/*
 * Gift card list response: the data holds terms text and the denominations. Each denomination has
 * an actual and a face value, a sequence number and currency-prefixed display strings.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class API_GetGiftCards_Response : BASE_API_Response
    {
        public API_GetGiftCards_Data Data { get; set; }
    }

    public class API_GetGiftCards_Data : BASE_API_Data
    {
        public string GiftcardTandC { get; set; }
        public List<API_SalonGiftCard> Denomination { get; set; }
    }

    public class API_SalonGiftCard
    {
        public string GCDenominationId { get; set; }
        public double ActualValue { get; set; }
        /// <summary>
        /// Formatted on every read as GetCurrency() followed by ActualValue with "F", so 25 gives
        /// 25.00 under a two-decimal culture.
        /// </summary>
        public string FormattedActualValue { get { return MiriVan.Services.Constants.AppConstants.GetCurrency() + ActualValue.ToString("F"); } }
        public double FaceValue { get; set; }
        public string FormattedFaceValue { get { return MiriVan.Services.Constants.AppConstants.GetCurrency() + FaceValue.ToString("F"); } }
        public int Sequence { get; set; }
    }
}
