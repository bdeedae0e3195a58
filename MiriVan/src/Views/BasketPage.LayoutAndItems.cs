/*
 * Builds the basket page's layout in code and handles removing or changing basket entries.
 * InitializeComponent puts a title above a scroll view whose grid holds the main content and a
 * bottom stack. Each removal or quantity handler changes ViewModel.Base.Basket and then either
 * redraws through DisplayContent or, once the basket runs empty, leaves the page. When leaving, it
 * goes back to the navigation root if BackToRoot is set, or pops one page otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Views.PopUps;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Views
{
    public partial class BasketPage : BasePage
    {
        PageTitle TitleLbl;
        Grid MainGrid;
        StackLayout BottomStk;
        Grid ViewGrid;
        SafeScrollView MainScroll;

        /// <summary>
        /// The outer grid gives the title an auto-height row and the scroll view the rest. Inside
        /// the scroll, MainGrid takes the star row and BottomStk the auto row below it.
        /// </summary>
        private void InitializeComponent()
        {
            TitleLbl = new PageTitle();
            MainGrid = new Grid();
            Grid.SetRow(MainGrid, 0);
            BottomStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 10,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 20, 0, 30)
            };
            Grid.SetRow(BottomStk, 1);
            ViewGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition{Height = GridLength.Star},
                    new RowDefinition{Height = GridLength.Auto}
                },
                Children =
                {
                    MainGrid,
                    BottomStk
                }
            };
            MainScroll = new SafeScrollView
            {

                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(15, 0),
                Content = ViewGrid
            };
            Grid.SetRow(MainScroll, 1);
            var mainGrid = new Grid()
            {

                Margin = new Thickness(0, 0, 0, 0),
                RowSpacing = 20,
                RowDefinitions =
                {
                    new RowDefinition{Height = GridLength.Auto},
                    new RowDefinition{Height = GridLength.Star},
                },
                Children =
                {
                    TitleLbl,
                    MainScroll
                }
            };
            BasePageContent.Add(mainGrid);
        }

        void Button_SizeChanged(PancakeButton button)
        {
            // A radius of half the height gives rounded ends, so a 40-unit-high button gets a
            // radius of 20.
            button.CornerRadius = button.Height / 2;
        }

        async void OnRemoveTapped(Basket_AppoointmentItem item)
        {
            // With more than one entry, only this item is removed and the page is redrawn. The
            // last entry instead clears the basket and leaves the page.
            if (ViewModel.Base.Basket.GetCount() > 1)
            {
                ViewModel.Base.Basket.Remove(item);
                DisplayContent();
            }
            else
            {
                ViewModel.Base.Basket.RemoveAll();
                if (BackToRoot)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await Navigation.PopAsync();

                }
            }
        }

        void OnRemoveSerTapped(Basket_AppoointmentItem item, APIService service)
        {
            // The service names a mandatory companion service, so the prompt names both and
            // removes them together.
            if (!string.IsNullOrEmpty(service.MandataroryServiceFor))
            {
                var mServ = ViewModel.Base.GetServiceForID(service.MandataroryServiceFor);
                var confirmMessageBox =
                              new ConfirmPopUp($"Are you sure you want to remove {Environment.NewLine}" + service.Service + $" and {Environment.NewLine}"
                               + mServ.Service + $" from your basket?", "Remove", "Cancel");
                confirmMessageBox.Confirmed += async (se, ea) =>
                {
                    // Two entries are removed here, so more than two must exist for anything to
                    // remain. With a count of 3, one entry is left; with 2 or fewer, the basket is
                    // cleared.
                    if(ViewModel.Base.Basket.GetCount() > 2)
                    {
                        // The new item is a placeholder that stays in place unless the loop finds
                        // the companion by ServiceID.
                        var mandServ = new Models.Basket_AppoointmentItem();
                        foreach (var servic in ViewModel.Base.Basket.Data.Appointments.ApptItems)
                        {
                            if(servic.ServiceID == service.MandataroryServiceFor)
                            {
                                mandServ = servic;
                                break;
                            }
                        }
                        if(!string.IsNullOrEmpty(mandServ.ServiceID))
                            ViewModel.Base.Basket.Remove(mandServ);
                        ViewModel.Base.Basket.Remove(item);
                        DisplayContent();
                    }
                    else
                    {
                        ViewModel.Base.Basket.RemoveAll();
                        if (BackToRoot)
                        {
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            await Navigation.PopAsync();

                        }
                    }
                };
                PopupNavigation.Instance.PushAsync(confirmMessageBox);

            }
            else
            {
                var confirmMessageBox =
                              new ConfirmPopUp($"Are you sure you want to remove {Environment.NewLine}" + service.Service + $" from your basket?", "Remove", "Cancel");
                // With no mandatory link, a confirmed removal goes through the same path as
                // removing a single appointment item.
                confirmMessageBox.Confirmed += (se, ea) => OnRemoveTapped(item);
                PopupNavigation.Instance.PushAsync(confirmMessageBox);
            }
        }

        async void OnRemoveSundriesTapped(Basket_SundriesItem sundriesBasketItem)
        {
            ViewModel.Base.Basket.Remove(sundriesBasketItem.SundriesID);
            // Once no sundries remain, the page is left and DisplayContent is skipped.
            if (ViewModel.Base.Basket.Data.Sundries.SundriesTotal.Count < 1)
            {
                if (BackToRoot)
                {
                    await Navigation.PopToRootAsync();
                     return;
                }
                else
                {
                    await Navigation.PopAsync();
                    return;

                }
            }
            DisplayContent();
        }

        private async void Counter_QuantityChanged(int e, Counter sundryCounter, Basket_SundriesItem sundriesBasketItem)
        {
            if (e == 0)
            {
                // A zero does not remove the item at once. The counter goes back to 1, and the
                // item is only removed if the user confirms in the popup.
                sundryCounter.Quantity = 1;
                var confirmMessageBox =
                            new ConfirmPopUp($"Are you sure you want to remove {Environment.NewLine}" + sundriesBasketItem.Title + $" from your basket?", "Remove", "Cancel");
                confirmMessageBox.Confirmed += (se, ea) => OnRemoveSundriesTapped(sundriesBasketItem);
                await PopupNavigation.Instance.PushAsync(confirmMessageBox);
                return;
            }
            // Stores the new quantity on the basket item before redrawing.
            sundriesBasketItem.Quantity = e;
            DisplayContent();
        }
    }
}
