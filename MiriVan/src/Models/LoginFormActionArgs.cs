/*
 * Login form outcome that adds the field concerned and an already-registered flag to
 * BoolPlusString. BuySingleItemActionArgs adds a payment type and Stripe Express and Klarna flags,
 * which default to NONE and false.
 */
using System;

namespace MiriVan.Models
{
	public class LoginFormActionArgs : BoolPlusString
    {
		public LoginFormFieldType FieldType { get; set; }

		public bool AlreadyRegistered { get; set; }
    }
	public class BuySingleItemActionArgs: LoginFormActionArgs
    {
		public MakePaymentType Type { get; set; } = MakePaymentType.NONE;
		public bool IsStripeExpressPayment { get; set; } = false;
		public bool IsKlarnaPayment { get; set; } = false;
    }
}
