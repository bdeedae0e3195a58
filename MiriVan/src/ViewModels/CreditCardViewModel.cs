using System;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// The new card typed into CreditCardView: the number and expiry as digits only ("MMYY"), the
    /// security code as typed.
    /// </summary>
    public class CreditCardViewModel : BaseViewModel
    {
        private string _CardNo;
        private string _Exp;
        private string _Cvc;

        public CreditCardViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        public string CardNo
        {
            get => _CardNo;
            set => SetProperty(ref _CardNo, value);
        }

        public string Exp
        {
            get => _Exp;
            set => SetProperty(ref _Exp, value);
        }

        public string Cvc
        {
            get => _Cvc;
            set => SetProperty(ref _Cvc, value);
        }

        public string ExpMonth => string.IsNullOrEmpty(Exp) || Exp.Length < 2 ? "" : Exp.Substring(0, 2);
        public string ExpYear => string.IsNullOrEmpty(Exp) || Exp.Length < 4 ? "" : Exp.Substring(2, 2);

        /// <summary>
        /// Returns an empty string when the card can be sent, otherwise the text telling what to
        /// correct. The expiry month must be 01 to 12 and the card not past its expiry month.
        /// </summary>
        public string Validate()
        {
            if (string.IsNullOrEmpty(CardNo) || CardNo.Length < 13)
            {
                return "Please enter your card number.";
            }
            if (string.IsNullOrEmpty(ExpMonth) || string.IsNullOrEmpty(ExpYear)
                || !int.TryParse(ExpMonth, out int month) || !int.TryParse(ExpYear, out int year)
                || month < 1 || month > 12)
            {
                return "Please enter the expiry date as MM / YY.";
            }
            if (new DateTime(2000 + year, month, 1).AddMonths(1) <= DateTime.Today)
            {
                return "The card has expired.";
            }
            if (string.IsNullOrEmpty(Cvc) || Cvc.Length < 3 || !int.TryParse(Cvc, out _))
            {
                return "Please enter the security code from the back of your card.";
            }
            return "";
        }
    }
}
