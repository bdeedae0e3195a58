/*
 * Shows the addresses of one postcode as a tappable list in a popup and reports the pick to the
 * caller. The constructor stores the list and builds the rows once. A tap stores its address in
 * SelectedAddress and pops the page. The Completed handler is raised from OnDisappearing, so the
 * caller learns the result only after the popup has left. If the page goes away with no tap, the
 * handler receives null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MiriVan.Views.PopUps
{
    public partial class SelectAddressPopUp : PopupPage
    {
        /// <summary>
        /// Raised with a null sender each time the page disappears, so it must be subscribed before
        /// the popup is pushed.
        /// </summary>
        public EventHandler<Address> Completed;

        private readonly AddressList AddressList;

        private Address SelectedAddress;
		
        public SelectAddressPopUp(AddressList addressList)
        {
            InitializeComponent ();

            TitleLbl.Text = "Select address for " + addressList.PostCode;
			
            AddressList = addressList;
            // Must run after AddressList is assigned, because it reads the addresses from that
            // field.
            DisplayContents();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void DisplayContents()
        {
            MainGrid.Children.Clear();

            foreach (var address in AddressList.Addresses)
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) =>
                {
                    SelectedAddress = address;
                    await Close();
                };

                // Each child goes into row MainGrid.Children.Count, so rows fill in order. With
                // three addresses the grid holds address, line, address, line, address in rows 0
                // to 4.
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
	            MainGrid.Children.Add(new StackLayout()
	            {
		            HorizontalOptions = LayoutOptions.FillAndExpand,
		            VerticalOptions = LayoutOptions.StartAndExpand,
		            Padding = 5,
		            GestureRecognizers = { tapGestureRecognizer }, 
		            Children =
		            {
			            new Label()
			            {
				            Text = address.ShortAddress,
				            HorizontalTextAlignment = TextAlignment.Center,
				            TextColor = AppConstants.GetColors().TextOnBackground,
				            FontFamily = AppConstants.GetFonts().Bold
			            }
		            }
	            }, 0, MainGrid.Children.Count);

	            // A one-pixel divider follows each address except the last one.
	            if (address != AddressList.Addresses.Last())
	            {
		            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
		            MainGrid.Children.Add(new BoxView
		            {
			            HeightRequest = 1,
			            HorizontalOptions = LayoutOptions.FillAndExpand,
			            BackgroundColor = AppConstants.GetColors().Primary.MultiplyAlpha(0.1)
		            }, 0, MainGrid.Children.Count);
	            }
            }
        }

        private async Task Close()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Completed?.Invoke(null, SelectedAddress);
        }
    }
}
