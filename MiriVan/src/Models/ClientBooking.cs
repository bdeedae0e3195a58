/*
 * One client booking: order and booking IDs, amount to pay, salon, the date as DateTime and as
 * text, its lines and its sundries.
 */
using System;
using System.Collections.Generic;
using static MiriVan.Services.Constants;

namespace MiriVan.Models
{
    public class ClientBooking
    {
        public string OrderID { get; set; }

        public double AmountToPay { get; set; }
        /// <summary>
        /// Recomputed on read as GetCurrency() followed by AmountToPay with "F", so 40 gives 40.00
        /// under a two-decimal culture.
        /// </summary>
        public string FormattedAmount { get { return AppConstants.GetCurrency() + AmountToPay.ToString("F"); } }
        public string BookingID { get; set; }
        public DateTime DateTime { get; set; }
        public string Salon { get; set; }
        public string Date { get; set; }
        public List<ClientBookingLine> Lines { get; set; }
        public List<API_OrderSundries> Sundries { get; set; }
    }
}
