/*
 * Lets the user find nearby salons either by typing a search or by using the device location. Both
 * paths call BSGAPIService.API_GetSalonsNearby, sort the returned salons by DistanceM and show
 * them in a SalonsNearbyView inside PageScroll. If the call fails or finds nothing, a message
 * appears in InfoLbl instead. The entry text "Your location" works as a marker: the location
 * search writes it, both handlers do nothing while it is shown, and focusing the entry clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JALMETRAFindSalonsPage : ContentPage
    {
        /// <summary>
        /// Holds the last successful result, sorted by ascending DistanceM; each successful search
        /// replaces it before DrawList reads it.
        /// </summary>
        List<JALMETRA_SalonNearby> SalonList;
        
    	
        /// <summary>
        /// topPadding is applied as top padding on HeaderBar only, so the header content sits that
        /// far down.
        /// </summary>
        public JALMETRAFindSalonsPage(double topPadding )
        {
            InitializeComponent();
            this.HeaderBar.Padding = new Thickness(0, topPadding, 0,0);
            var BackImageTap = new TapGestureRecognizer();
            BackImageTap.Tapped += (s, e) =>
            {
                Navigation.PopAsync();
            };
            BackImage.GestureRecognizers.Add(BackImageTap);

            SearchBtn.Clicked += SearchClicked;
            LocationBtn.Clicked += LocationClicked;
            // Pressing return in the entry runs the same search as the button.
            DataEntry.Completed += SearchClicked;
            DataEntry.Focused += DataEntry_Focused;
        }

    	
        private void DataEntry_Focused(object sender, FocusEventArgs e)
        {
            
            // Clearing the marker lets the user type a query, and lets either search handler act
            // again.
            if(DataEntry.Text == "Your location")
                DataEntry.Text = "";
        }
    	
        private async void LocationClicked(object sender, EventArgs e)
        {
            // While the marker is shown, another tap does nothing until the entry has been focused
            // or edited.
            if (DataEntry.Text != "Your location")
            {
                try
                {
                     
                    // Asks for medium accuracy and gives up after 10 seconds.
                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                    var cts = new CancellationTokenSource();
                    var location = await Geolocation.GetLocationAsync(request, cts.Token);

                    // A null location leaves the page unchanged and shows no message.
                    if (location != null)
                    {
                        
                        // The marker is set before the request, so it stays even if the request
                        // then fails.
                        DataEntry.Text = "Your location";
                        // Only the longitude and latitude arguments are filled in, in that order;
                        // the other two are empty strings.
                        var nearbysalons = await Services.SiQAPIService.BSGAPIService.API_GetSalonsNearby("", location.Longitude.ToString(), location.Latitude.ToString(), "");
                        // This counts as success only if Error is empty and at least one salon
                        // came back.
                        if (string.IsNullOrEmpty(nearbysalons.Error) && nearbysalons.Salons.Count > 0)
                        {
                            SalonList = nearbysalons.Salons.OrderBy(x => x.DistanceM).ToList();
                            DrawList();
                        }
                        else
                        { 
                            // An Error of "success" in any letter case means the request worked
                            // but the list was empty; any other Error text is shown to the user as
                            // it is.
                            if (nearbysalons.Error.ToLower() == "success")
                            {
                                ShowInfo("There are no salons nearby, please try again");
                                DataEntry.Focus();
                            }
                            else
                            ShowInfo(nearbysalons.Error);
                        }

                    }


                }
                catch (FeatureNotSupportedException fnsEx)
                {

                    ShowInfo("Your device does not support this feature, we cannot check you in.");
                    
                }
                catch (FeatureNotEnabledException fneEx)
                {
                    
                    ShowInfo("The feature is not enabled on your device, we cannot check you in. Please enable it in your settings and try again");

                }
                catch (PermissionException pEx)
                {

                    ShowInfo("We need to verify that how far you are from the salon to check you in. Please give the app the required permissions in your device's settings and try again");
                    
                }
                catch (Exception ex)
                {

                    ShowInfo("Could not get your location, please try again!");

                }
            }
        }
    	
        private async void SearchClicked(object sender, EventArgs e)
        {

            if (DataEntry.Text != "Your location")
            {
                // A text search fills only the last argument, leaving the coordinates empty.
                var nearbysalons = await Services.SiQAPIService.BSGAPIService.API_GetSalonsNearby("", "", "",DataEntry.Text);
                if (string.IsNullOrEmpty(nearbysalons.Error) && nearbysalons.Salons.Count > 0)
                {
                    SalonList = nearbysalons.Salons.OrderBy(x => x.DistanceM).ToList();
                    DrawList();
                }
                else
                {
                    if (nearbysalons.Error.ToLower() == "success")
                    {
                        ShowInfo("There are no salons nearby, please try again");
                        DataEntry.Focus();
                    }
                    else
                        ShowInfo(nearbysalons.Error);
                }


            }
        }
    	
        private void ShowInfo(string info)
        {
            // The results are hidden so that only the message is visible.
            this.PageScroll.IsVisible = false;
            InfoLbl.Text = info;

        }
    	
        /// <summary>
        /// Rebuilds the results area: it clears the message, shows the scroll view and replaces the
        /// grid content with a new view of SalonList, with 10 passed to that view.
        /// </summary>
        void DrawList(double miles = 20)
        {
            InfoLbl.Text = "";
            this.PageScroll.IsVisible=true;
            ListGrid.Children.Clear();
            SalonsNearbyView salonChoice = new SalonsNearbyView(SalonList,10);


            salonChoice.PageChanging += async (object sender, EventArgs e) =>
            {
                // When the view changes page, the page scrolls back to the top so the new page
                // starts there.
                await PageScroll.ScrollToAsync(0, 0, true);
            };
            ListGrid.Children.Add(salonChoice);

        }

    	
        protected async override void OnAppearing()
        {
            
            base.OnAppearing();
            // The entry gets focus each time the page appears, so the user can start typing at
            // once.
            DataEntry.Focus();
            

        }
    }
}
