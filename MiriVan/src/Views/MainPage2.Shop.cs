/*
 * Routes taps on the main page's shop, checkout, photo and course items. Each tap either opens an
 * address in the system browser through Launcher.OpenAsync or pushes an in-app page onto the
 * navigation stack. The choice depends on App.AccountCode, the link passed in and, for shop taps,
 * two flags. The branches are tested in order and only the first match runs. Every pushed page
 * receives ViewModel.Base, so each one works from this page's base view model.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;

using MiriVan.Models;

namespace MiriVan.Views
{
    public partial class MainPage2 : BasePage
    {
        /// <summary>
        /// Resolves the first matching rule. Three accounts open a non-empty link. One account
        /// always opens a fixed address and ignores the link. Another opens the link only when it
        /// equals one exact address. Two more open the link without an empty check. For example,
        /// "hmb001" with any other link falls through to OffersPage.
        /// </summary>
        private async void OpenShop(object sender, string shoplink)
        {
            if ((App.AccountCode == "spa001" || App.AccountCode == "hus002" || App.AccountCode == "hlg001") && !string.IsNullOrEmpty(shoplink))
            {
                await Launcher.OpenAsync(shoplink);
            }
            else if (App.AccountCode == "sar001")
            {
                await Launcher.OpenAsync("https://www.salon-one.example/our-offers");
            }
            else if (App.AccountCode == "hmb001" && shoplink == "https://myringgo.co.uk/bookparking/9448")
            {
                await Launcher.OpenAsync(shoplink);
            }
            else if (App.AccountCode == "agh001" || App.AccountCode == "chd003")
            {
                await Launcher.OpenAsync(shoplink);
            }
            else
            {
                // Also reached by the first three accounts when their link is null or empty.
                await Navigation.PushAsync(new OffersPage(ViewModel.Base));
            }
        }

        private async void OnShopTap(object sender, EventArgs e, string shoplink, bool isHob, bool isHobMan)
        {
            if (App.AccountCode == "hab002")
            {
                if (shoplink == "https://salon-two.example/our-prices/")
                {
                    await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
                }
                else
                {
                    await Navigation.PushAsync(new OffersPage(ViewModel.Base));
                }
            }
            else if (isHobMan)
            {
                await Navigation.PushAsync(new OffersPage(ViewModel.Base));
            }
            else if (isHob && DateTime.Today >= new DateTime(2024, 09, 27))
            {
                await Navigation.PushAsync(new CLLTheSalonPage(ViewModel.Base));
            }
            else if (App.AccountCode == "dem001" && shoplink == "https://www.salon-maker.example/feature/salon-app/")
            {
                await Navigation.PushAsync(new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.NONE, shoplink));
            }
            else if (App.AccountCode == "thh001")
            {
                // "tips" is a marker value rather than an address, and it selects the tip page
                // instead of the review listing.
                if (shoplink == "tips")
                {
                    string url = "https://www.wearetipjar.com/";
                    // The salon name is lowercased and tested by substring in a fixed order, and
                    // only the first match appends its path. A name containing both "keynes" and
                    // "bedford" gets the "keynes" path. If no name matches, the bare base address
                    // opens.
                    if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("keynes"))
                    {
                        url = url + "tip-hohmk/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bedford"))
                    {
                        url = url + "tip-hohbd/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("woburn"))
                    {
                        url = url + "tip-hohws/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("henlow"))
                    {
                        url = url + "tip-hohhlw/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("mottram"))
                    {
                        url = url + "tip-hohcmh/";
                    }

                    await Launcher.OpenAsync(url);
                }
                else
                {
                    // Uses the same name order as the tips branch but appends a listing path, so
                    // both branches must be kept in step when salons change.
                    string url = "https://www.salonspy.com/";
                    if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("keynes"))
                    {
                        url = url + "en-gb/in/buckinghamshire/milton-keynes/salon-three-milton-keynes/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("bedford"))
                    {
                        url = url + "en-gb/in/bedfordshire/bedford/salon-three-bedford/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("woburn"))
                    {
                        url = url + "en-gb/in/buckinghamshire/woburn-sands/salon-three-woburn-sands/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("henlow"))
                    {
                        url = url + "en-gb/in/bedfordshire/henlow/salon-three-henlow/";
                    }
                    else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("mottram"))
                    {
                        url = url + "en-gb/in/cheshire/macclesfield/salon-three-mottram/";
                    }

                    await Launcher.OpenAsync(url);
                }
            }
            else
            {
                // For every other account, an empty link makes the tap do nothing.
                if (!string.IsNullOrEmpty(shoplink))
                {
                    await Launcher.OpenAsync(shoplink);
                }
            }
        }

        private async void OnCheckoutTap(object sender, EventArgs e, string shoplink)
        {
            // An empty link never reaches the checkout page, so tapping an item without one does
            // nothing.
            if (!string.IsNullOrEmpty(shoplink))
            {
                await Navigation.PushAsync(new StripeExpressCheckoutPage(ViewModel.Base, MakePaymentType.NONE, shoplink));
            }
        }

        private async void OnPhotoTap(object sender, EventArgs e)
        {
            // The sundries page is opened with a successful result and an empty message.
            await Navigation.PushAsync(new SundriesPage(ViewModel.Base, new BoolPlusString { Success = true, Message = "" }));
        }

        private async void OnCourseTap(object sender, EventArgs e)
        {
            // Opens the courses page with no account or link checks.
            await Navigation.PushAsync(new CoursesPage(ViewModel.Base));
        }
    }
}
