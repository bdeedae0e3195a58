/*
 * Shows one gift card: the title and header come from the card and the shared app view model, and
 * the body is built in code. A QR code of the card's reference fills the main grid's first row,
 * and a stack of labels with the balance, reference, dates and transfer status or notes fills the
 * second.
 */
using ZXing.Net.Mobile.Forms;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftCardViewPage : BasePage
    {
        /// <summary>
        /// The card's values are copied into text only here, so later changes to the card do not
        /// update the page.
        /// </summary>
        public GiftCardViewPage(MyGiftCard giftCard, EXAppViewModel appViewModel) : base(new BasePageData{ BackToRoot = false, BasePageViewModel = appViewModel, HideBasket = false, IsChild = true})
        {
            // Must run first so that TitleLbl, HeaderGrid and MainGrid exist before they are set.
            InitializeComponent();

            TitleLbl.Text = "Gift card - " + giftCard.FormattedBalance;

            HeaderGrid.BindingContext = appViewModel;

            // Added with no row or column, so it lands in row 0, column 0, and its 350 encoding
            // size matches the requested view size.
            MainGrid.Children.Add(new ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                BarcodeOptions = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Height = 350,
                    Width = 350
                },
                BarcodeValue = giftCard.Reference,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10),
                WidthRequest = 350,
                HeightRequest = 350
            });

            // Placed at column 0, row 1, below the QR code.
            MainGrid.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 10, 10, 20),
                Spacing = 5,
                Children = {
                new Label {
                    // Dates print as a two-digit day, the full month name and a four-digit year;
                    // the fifth label shows Notes unless TransferredTo is set, in which case it
                    // shows "Pending transfer" with the recipient on the next line.
                    Text = "Balance: " + giftCard.FormattedBalance,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                },
                new Label {
                    Text = "Reference: " + giftCard.Reference,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                },
                new Label {
                    Text = "Expires: " + giftCard.ExpiryDate.ToString("dd MMMM yyyy"),
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                },
                new Label {
                    Text = "Valid from: " + giftCard.ValidFromDate.ToString("dd MMMM yyyy"),
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                },
                new Label {
                    Text = string.IsNullOrEmpty(giftCard.TransferredTo) ? giftCard.Notes : "Pending transfer" + System.Environment.NewLine + giftCard.TransferredTo,
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                },
                new Label {
                   Text = "Redemtions: [ ]",
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = AppConstants.GetFonts().Regular
                }
        }
            }, 0, 1);
        }
    }
}
