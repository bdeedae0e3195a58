/*
 * Deposit query response: DepositData holds the deposit, full amount and automatic discount as
 * doubles, a discount text and flow flags. It also adds display strings that put
 * AppConstants.GetCurrency() before each amount.
 */
using static MiriVan.Services.Constants;
using Xamarin.Forms;

namespace MiriVan.Models
{
    public class API_GetDepositAmount_Response : BASE_API_Response
    {
        public DepositData Data { get; set; }
    }

    public class DepositData : BASE_API_Data
    {
        public double AutoDiscount { get; set; }
        public double DepositAmount { get; set; }
        public string FormattedDeposit
        {
            get
            {
                // Built on each read; "F" uses the current culture's default decimal digits and
                // separator, so 12.5 shows as 12.50 where two digits are the default.
                return AppConstants.GetCurrency() + DepositAmount.ToString("F");
            }
        }
        public double FullAmount { get; set; }
        public string FormattedFullAmount
        {
            get
            {
                return AppConstants.GetCurrency() + FullAmount.ToString("F");
            }
        }
        public string Discountdescription { get; set; }
        public bool IsSetupFlow { get; set; }
        public bool ShowKlarnaButton { get; set; }
    }
}
