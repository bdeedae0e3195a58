/*
 * Collects a payment intent request: shipping address and notes, booking memo, client email and
 * ID, promo code, salon, a Type string and the appointment lines in Items.
 */
using System;
namespace MiriVan.Models
{
    public class APIRequest_CreatePaymentIntent
    {

        public string ShippingAddress { get; set; }
        public string ShippingNotes { get; set; }
        /// <summary>
        /// Amount is held as a string, so any number formatting is up to whoever fills it.
        /// </summary>
        public string Amount { get; set; }
        public string BookingMemo { get; set; }
        public string ClientEmail { get; set; }
        public string ClientID { get; set; }
        public string PromoCode { get; set; }
        public string SalonID { get; set; }
        public string Type { get; set; }
        public ExternalPayment_AppointmentItems Items { get; set; }
    }
}
