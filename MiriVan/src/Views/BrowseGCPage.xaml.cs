/*
 * Builds the gift card browsing page. The constructor picks a title from the account code. On
 * first appearance, each gift card denomination in the view model's core data becomes a tappable
 * list item, or for one account sometimes a banner image, and is added to one of two list views.
 * Every tap pushes BuySingleItemPage with MakePaymentType.GiftCard and the tapped denomination.
 * The width recorded by OnSizeAllocated is passed to the list view's AddViews. A FirstRun flag
 * limits the building to once per page instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MiriVan.Controls;
using MiriVan.ViewModels;
using MiriVan.Models;
using FFImageLoading.Forms;
using System.Text.RegularExpressions;

namespace MiriVan.Views
{
    public partial class BrowseGCPage : BasePage
    {
        /// <summary>
        /// Last width reported by OnSizeAllocated and passed to AddViews; it is 0 until the page
        /// has been given a size.
        /// </summary>
        double PageWidth;
        readonly EXAppViewModel ViewModel;
        /// <summary>
        /// OnAppearing runs each time the page is shown, including when navigating back from
        /// BuySingleItemPage, so this flag stops the items being added again.
        /// </summary>
        private bool FirstRun = true;

        /// <summary>
        /// Child page with the basket shown; BackToRoot false leaves normal back navigation in
        /// place.
        /// </summary>
        public BrowseGCPage(EXAppViewModel appViewModel) : base(new BasePageData()
        {
            BackToRoot = false,
            BasePageViewModel = appViewModel,
            HideBasket = false,
            IsChild = true
        })
        {
            InitializeComponent();

            this.ViewModel = appViewModel;
            this.BindingContext = ViewModel;            
            // The header grid gets the same view model explicitly, alongside the page's own
            // BindingContext.
            this.HeaderGrid.BindingContext = ViewModel;

            // Title overrides are checked one after another; none of the three account tests can
            // both match, and for any other account the title set in XAML stays.
            if (App.AccountCode.StartsWith("hob"))
            {
                this.PageTitle.Text = "E-GIFT CARDS";
            }

            if (App.AccountCode == "hrt001")
            {
                this.PageTitle.Text = "GIFT VOUCHERS";
            }

            if (App.AccountCode == "hab002")
            {
                this.PageTitle.Text = "HOUSE MONEY";
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Recorded here so OnAppearing can pass the current width to AddViews.
            PageWidth = width;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (FirstRun)
            {
                // Cleared before any await, so an OnAppearing that arrives while views are still
                // being added does not build a second set.
                FirstRun = false;
                var list = new List<DoubleListItemViewModel>();

                // For hob003 the standard list is hidden and HobGCView is used: a top banner, then
                // one image per matching offer, then a list of the smaller denominations.
                if (App.AccountCode == "hob003")
                {
                    GCView.IsVisible = false;
                    HobGCView.IsVisible = true;

                    HobGCView.AddTopViews(new CachedImage()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Aspect = Aspect.AspectFit,
                        Margin = new Thickness(15),
                        Source = "TOPGC",
                    });

                    // Denominations are handled in their stored order, so the offer images appear
                    // in that order under the banner.
                    foreach (var giftCard in ViewModel.CoreData.GiftCards.Denomination)
                    {
                        // Values up to 300 become list items; anything above 300 that matches none
                        // of the three pairs below is not shown at all.
                        if (giftCard.ActualValue <= 300)
                        {
                            string title = giftCard.FormattedActualValue;
                            // When the card's face value differs from what it costs, the face
                            // value is the title, e.g. ActualValue 100 with FaceValue 110 shows
                            // FormattedFaceValue.
                            if (giftCard.ActualValue != giftCard.FaceValue)
                            {
                                title = giftCard.FormattedFaceValue;
                            }

                            var subView = new DoubleListItemViewModel
                            {
                                Title = title,
                                Image = "GIFTCARD_SQ",
                                ItemClicked = async () =>
                                    await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard))
                            };

                            list.Add(subView);
                        }
                        else if (giftCard.ActualValue == 350 && giftCard.FaceValue == 385)
                        {
                            var img = new CachedImage()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(15, 0),
                                Source = "G385",
                            };

                            var tpImg = new TapGestureRecognizer();
                            // The handler captures the foreach variable, which is a new variable
                            // on each pass, so each image opens its own denomination.
                            tpImg.Tapped += async (s, e) => await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard));
                            img.GestureRecognizers.Add(tpImg);

                            HobGCView.AddTopViews(img);
                        }
                        else if (giftCard.ActualValue == 500 && giftCard.FaceValue == 575)
                        {
                            var img = new CachedImage()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(15, 0),
                                Source = "G575",
                            };

                            var tpImg = new TapGestureRecognizer();
                            tpImg.Tapped += async (s, e) => await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard));
                            img.GestureRecognizers.Add(tpImg);

                            HobGCView.AddTopViews(img);
                        }
                        else if (giftCard.ActualValue == 1000 && giftCard.FaceValue == 1200)
                        {
                            var img = new CachedImage()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                Aspect = Aspect.AspectFit,
                                Margin = new Thickness(15, 0),
                                Source = "G1200",
                            };

                            var tpImg = new TapGestureRecognizer();
                            tpImg.Tapped += async (s, e) => await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard));
                            img.GestureRecognizers.Add(tpImg);

                            HobGCView.AddTopViews(img);
                        }
                    }

                    // The list items are added after the loop, once all top images have been
                    // placed.
                    await HobGCView.AddViews(PageWidth, list);
                }
                else
                {
                    // sak003, except in the JALMETRA app, shows both values and cycles through
                    // three card images.
                    if (App.AccountCode == "sak003" && !App.IsJALMETRAApp)
                    {
                        // An index loop is used so the position can choose the image; giftCard is
                        // declared inside the body so each click handler keeps its own card.
                        for (int i = 0; i < ViewModel.CoreData.GiftCards.Denomination.Count; i++)
                        {
                            var giftCard = ViewModel.CoreData.GiftCards.Denomination[i];

                            string title = giftCard.FormattedActualValue;
                            if (giftCard.ActualValue != giftCard.FaceValue)
                            {
                                // Title becomes the face value, then " / ", then the actual value.
                                title = giftCard.FormattedFaceValue + " / " + title;
                            }

                            var subView = new DoubleListItemViewModel
                            {
                                Title = title,
                                Image = "GIFTCARD" + RemoveLeadingZeros(((i % 3) + 1).ToString()),
                                ItemClicked = async () =>
                                    await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard))
                            };

                            list.Add(subView);
                        }
                    }
                    else
                    {
                        // Default path for every other account, with one item per denomination and
                        // no value filtering.
                        foreach (var giftCard in ViewModel.CoreData.GiftCards.Denomination)
                        {
                            string title = giftCard.FormattedActualValue;
                            if (giftCard.ActualValue != giftCard.FaceValue)
                            {
                                title = giftCard.FormattedFaceValue;
                            }

                            // Listed accounts and any code starting with "hob" use the square
                            // image; sbr002 uses the configured image link when it is non-empty;
                            // all others use "GIFTCARD".
                            var subView = new DoubleListItemViewModel
                            {
                                Title = title,
                                Image = (App.AccountCode == "woo001"
                                || App.AccountCode == "iwb001"
                                || App.AccountCode == "fdh001"
                                || App.AccountCode == "rhb003"
                                || App.AccountCode == "grm001"
                                || App.AccountCode == "hrt001"
                                || App.AccountCode == "sal008"
                                || App.AccountCode == "ajh001"
                                || App.AccountCode == "fam001"
                                || App.AccountCode == "leo001"
                                || App.AccountCode == "leh001"
                                || App.AccountCode == "buz001"
                                || App.AccountCode == "cbr002"
                                || App.AccountCode == "bar001"
                                || App.AccountCode == "tva001"
                                || App.AccountCode == "ech002"
                                || App.AccountCode == "khh001"
                                || App.AccountCode == "tay002"
                                || App.AccountCode == "tri003"
                                || App.AccountCode == "zig001"
                                || App.AccountCode == "pch001"
                                || App.AccountCode.StartsWith("hob"))
                                ? "GIFTCARD_SQ"
                                : (App.AccountCode == "sbr002" && !string.IsNullOrEmpty(ViewModel.CoreData.Settings.GiftCardImageLink)) ? ViewModel.CoreData.Settings.GiftCardImageLink : "GIFTCARD",
                                ItemClicked = async () =>
                                    await Navigation.PushAsync(new BuySingleItemPage(ViewModel, MakePaymentType.GiftCard, giftCard))
                            };

                            // For fgs001 outside JALMETRA the image is chosen from digits found in
                            // the title; the title is the face value whenever it differs from the
                            // actual value. A title matching no branch keeps the image set above.
                            if (App.AccountCode == "fgs001" && !App.IsJALMETRAApp)
                            {
                                if (subView.Title.Contains("30"))
                                {
                                    subView.Image = "GC_30";
                                }
                                else if (subView.Title.Contains("100"))
                                {
                                    // "1000" also contains "100", so it has to be told apart
                                    // inside the "100" branch.
                                    if (subView.Title.Contains("1000"))
                                    {
                                        subView.Image = "GC_1000";
                                    }
                                    else
                                    {
                                        subView.Image = "GC_100";
                                    }
                                }
                                else if (subView.Title.Contains("50"))
                                {
                                    // Titles holding "500" or "150" also contain "50", so those
                                    // are checked first; e.g. "150" fails the "30" and "100"
                                    // tests, then reaches GC_150.
                                    if (subView.Title.Contains("500"))
                                    {
                                        subView.Image = "GC_500";
                                    }
                                    else if (subView.Title.Contains("150"))
                                    {
                                        subView.Image = "GC_150";
                                    }
                                    else
                                    {
                                        subView.Image = "GC_50";
                                    }
                                }
                            }

                            // Same substring approach for mlh002 outside JALMETRA, with its own
                            // set of images.
                            if (App.AccountCode == "mlh002" && !App.IsJALMETRAApp)
                            {
                                if (subView.Title.Contains("30"))
                                {
                                    subView.Image = "GC_30";
                                }
                                else if (subView.Title.Contains("10"))
                                {
                                    // "100" also contains "10", so it is separated inside the "10"
                                    // branch; likewise "200" inside "20".
                                    if (subView.Title.Contains("100"))
                                    {
                                        subView.Image = "GC_100";
                                    }
                                    else
                                    {
                                        subView.Image = "GC_10";
                                    }
                                }
                                else if (subView.Title.Contains("20"))
                                {
                                    if (subView.Title.Contains("200"))
                                    {
                                        subView.Image = "GC_200";
                                    }
                                    else
                                    {
                                        subView.Image = "GC_20";
                                    }
                                }
                                else if (subView.Title.Contains("50"))
                                {
                                    subView.Image = "GC_50";
                                }
                            }

                            list.Add(subView);
                        }
                    }

                    // All items go to the standard GCView, sized by the recorded page width.
                    await GCView.AddViews(PageWidth, list);
                }
            }
        }

        /// <summary>
        /// Strips leading zeros from a digit string but keeps a final zero.
        /// </summary>
        private string RemoveLeadingZeros(string oldValue)
        {
            // The lookahead (?!$) stops the match from reaching the end of the string, so "007"
            // becomes "7", while "000" and "0" both become "0".
            const string MatchLeadingZeros = "^0+(?!$)";
            return Regex.Replace(oldValue, MatchLeadingZeros, "");
        }
    }
}
