/*
 * Builds a popup anchored to the bottom of the screen, with one tappable label per country from
 * CountryUtils, in table order. The popup keeps no state of its own and reports the choice only
 * through CountrySelectedCommand, which the caller sets after construction.
 */
using System.Windows.Input;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MiriVan.Views.PopUps
{
    /// <summary>
    /// Lists the countries for the mobile number's dialling code; a tap runs CountrySelectedCommand
    /// with the tapped country and closes the popup. The selected country is shown in bold.
    /// </summary>
    public class ChooseCountryPopup : PopupPage
    {
        public ICommand CountrySelectedCommand { get; set; }

        /// <summary>
        /// selectedCountry may be null, in which case no row is bold. Rows are matched by
        /// CountryName, so the error fallback from CountryUtils bolds nothing.
        /// </summary>
        public ChooseCountryPopup(CountryModel selectedCountry)
        {
            var list = new StackLayout { Spacing = 0, Padding = new Thickness(10) };

            foreach (var country in Utils.CountryUtils.GetCountries())
            {
                var tap = new TapGestureRecognizer();
                // Each handler captures its own country, because foreach gives a fresh variable on
                // each pass. The command runs before the popup closes, and with no command set a
                // tap only closes the popup.
                tap.Tapped += async (s, e) =>
                {
                    CountrySelectedCommand?.Execute(country);
                    await PopupNavigation.Instance.PopAsync(true);
                };

                list.Children.Add(new Label
                {
                    Text = $"{country.CountryName} (+{country.CountryCode})",
                    Padding = new Thickness(5, 10),
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontFamily = selectedCountry != null && country.CountryName == selectedCountry.CountryName ? AppConstants.GetFonts().Bold : AppConstants.GetFonts().Regular,
                    GestureRecognizers = { tap }
                });
            }

            // The frame sits at the bottom, and its top margin keeps part of the page in view
            // above it when the list is long; the ScrollView lets a long list scroll inside it.
            Content = new Frame
            {
                BackgroundColor = AppConstants.GetColors().Background,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 100, 0, 0),
                Padding = 0,
                Content = new ScrollView { Content = list }
            };
        }
    }
}
