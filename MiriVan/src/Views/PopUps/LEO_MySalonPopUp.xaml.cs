/*
 * Fills a salon contact popup when it appears, using only the view model passed to the
 * constructor. The popup shows a row of call, WhatsApp and email icons, a row of social icons for
 * the links enabled in settings, and a list of opening hours parsed from one comma-separated
 * string. OnAppearing sets the padding and then calls ProcessData, which builds all three grids
 * and reveals the scroll view last. CoreData must already hold a home salon and settings by then.
 */
using System;
using System.Collections.Generic;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiriVan.Views.PopUps;

public partial class LEO_MySalonPopUp
{
    /// <summary>
    /// Source of CoreData and the safe-area inset, both read when the popup appears.
    /// </summary>
    private readonly EXAppViewModel ViewModel;
    public LEO_MySalonPopUp(EXAppViewModel viewModel)
    {
        InitializeComponent();
        ViewModel = viewModel;

        // Account "kkh001" gets a logo width of 75.
        if (App.AccountCode == "kkh001")
            LogoImg.WidthRequest = 75;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Android adds 25 to the safe-area top inset, so an inset of 24 gives 49. Other platforms
        // use the inset as it is.
        var topPadding = Device.RuntimePlatform == Device.Android ? ViewModel.SafeAreaTop + 25 : ViewModel.SafeAreaTop;
        ContentScroll.Padding = new Thickness(20, topPadding, 20, 20);
        ProcessData();
    }

    private void ProcessData()
    {
        // Removing the spaces turns "01 234 567" into "tel:01234567".
        var phoneNo = $"tel:{ViewModel.CoreData.HomeSalon.Salon.PhoneNumber.Replace(" ", "")}";
        // The list order sets the left-to-right order of the icons. For "kkh001" the WhatsApp link
        // reuses the dialled number without its "tel:" prefix; other accounts open a fixed link.
        var contacts = new List<LeoContactModel>
        {
            new LeoContactModel
            {
                ImgSrc = "LEOCALL",
                Action = async (s, e) =>
                {
                    await Launcher.OpenAsync(phoneNo);
                }
            },
            new LeoContactModel
            {
                ImgSrc = "LEOWHAT",
                Action = async (s, e) => await Launcher.OpenAsync($"{(App.AccountCode == "kkh001" ? $"https://wa.me/{phoneNo.Replace("tel:", "")}" : "https://wa.link/example/")}")
            },
            new LeoContactModel
            {
                ImgSrc = "LEOMAIL",
                Action = async (s, e) => await Launcher.OpenAsync($"mailto:{ViewModel.CoreData.HomeSalon.Salon.EmailAddress}")
            }
        };
        // Each icon gets its own Auto-width column. The column index is the current child count,
        // so the n-th icon lands in column n-1.
        foreach (var item in contacts)
        {
            contactGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var img = new Controls.TintedImage
            {
                Source = item.ImgSrc,
                HeightRequest = 30,
                WidthRequest = 30,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Colour = AppConstants.GetColors().TextOnPrimary
            };
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += item.Action;
            img.GestureRecognizers.Add(tgr);

            contactGrid.Children.Add(img, contactGrid.Children.Count, 0);
        }

        var social = new List<HomeSalonSocialMediaView>();
        // Only links whose Has flag is set get an icon, so this row can end up empty.
        if (ViewModel.CoreData.Settings.HasFacebookLink)
        {
            social.Add(new HomeSalonSocialMediaView
            {
                ImgSource = "LEOFB",
                URL = ViewModel.CoreData.Settings.FacebookLink
            });
        }
        if (ViewModel.CoreData.Settings.HasInstagramLink)
        {
            social.Add(new HomeSalonSocialMediaView
            {
                ImgSource = "LEOINSTA",
                URL = ViewModel.CoreData.Settings.InstagramLink
            });
        }
        if (ViewModel.CoreData.Settings.HasPinterestLink)
        {
            social.Add(new HomeSalonSocialMediaView
            {
                ImgSource = "LEOTIKTOK",
                URL = ViewModel.CoreData.Settings.PinterestLink
            });
        }

        foreach (var item in social)
        {
            followGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Unlike the contact icons, these icons set ShouldTint.
            var img = new Controls.TintedImage
            {
                Source = item.ImgSource,
                HeightRequest = 30,
                WidthRequest = 30,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ShouldTint = true,
                Colour = AppConstants.GetColors().TextOnPrimary
            };
            var tgr = new TapGestureRecognizer();
            // Each loop pass captures its own item, so every icon opens its own URL.
            tgr.Tapped += async (s, e) => await Launcher.OpenAsync(item.URL);
            img.GestureRecognizers.Add(tgr);

            followGrid.Children.Add(img, followGrid.Children.Count, 0);
        }

        var days = new List<HomeSalonOpeningTime>();
        try
        {
            // Each entry looks like "Monday: 09:00 - 17:00". Only the first colon becomes "$",
            // giving "Monday$ 09:00 - 17:00", which splits into the day and " 09:00 - 17:00" while
            // the colons in the times survive.
            var split = ViewModel.CoreData.HomeSalon.Salon.SalonOpeningTime.Split(',');
            foreach (var item in split)
            {
                var date = new HomeSalonOpeningTime();
                var index = item.IndexOf(':');
                var formattedString = item.Substring(0, index) + "$" + item.Substring(index + 1);
                var days1 = formattedString.Split('$');

                date.DayName = days1[0].Trim();
                // An empty part, or one containing "close" in any letter case, is shown as
                // "Closed".
                if (string.IsNullOrEmpty(days1[1]) || days1[1].ToLower().Contains("close"))
                {
                    date.OpeningTimeString = "Closed";
                }
                else
                {
                    // For example, " 09:00AM - 05:30PM" splits on '-'. Each side is then trimmed,
                    // stripped of one leading zero and lowercased, giving "9:00am - 5:30pm".
                    var openTimes = days1[1].Split('-');

                    //Start Time
                    var stTime = openTimes[0].Trim();
                    if (stTime.StartsWith('0'))
                        stTime = stTime.Substring(1);
                    date.OpeningTimeString = $"{stTime.ToLower()}";

                    //End Time
                    var endTime = openTimes[1].Trim();
                    if (endTime.StartsWith('0'))
                        endTime = endTime.Substring(1);
                    date.OpeningTimeString = $"{date.OpeningTimeString} - {endTime.ToLower()}";
                }

                days.Add(date);
            }
        }
        catch
        {
            // Any failure discards every parsed day, so no hours are shown. Failures include an
            // entry with no colon, a missing end time, or a null string.
            days = new List<HomeSalonOpeningTime>();
        }

        // i runs from 1 to Count, and the last pass maps to index 0. With seven days the list
        // shows entries 1 to 6 first and entry 0 last.
        for (int i = 1; i <= days.Count; i++)
        {
            //Day Start 
            var insIndex = i != days.Count ? i : 0;
            openGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            openGrid.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        Text = days[insIndex].DayName,
                        HorizontalTextAlignment = TextAlignment.Start,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        TextColor = AppConstants.GetColors().TextOnPrimary
                    },
                    new Label
                    {
                        Text = days[insIndex].OpeningTimeString,
                        HorizontalTextAlignment = TextAlignment.End,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        TextColor = AppConstants.GetColors().TextOnPrimary
                    }
                }
            }, 0, openGrid.Children.Count);

            // A separator row follows every day except entry 0. Because entry 0 is drawn last, no
            // separator trails the final row. Each child takes the next row, since its row index
            // is the child count.
            if (insIndex > 0)
            {
                openGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                openGrid.Children.Add(new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 1,
                    BackgroundColor = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(0.2)
                }, 0, openGrid.Children.Count);
            }
        }

        // The content becomes visible only after all three grids are built.
        ContentScroll.IsVisible = true;
    }

    private void CloseTapped(object sender, EventArgs e)
    {
        // PopAsync is not awaited, so the handler returns before the popup has closed.
        PopupNavigation.Instance.PopAsync();
    }
}
