/*
 * Builds the home page's tile grid from one MainPageData snapshot, picking tiles, sizes and links
 * from the app flavour, the account code, login state and salon settings. DrawTiles first works
 * out two tile sizes from _Width. It then either rebuilds MainGrid in the JALMETRA layout or, on
 * every other app, awaits a series of reminder and notice popups before building one
 * account-specific layout or the staged default layout. Each layout clears MainGrid and its rows,
 * then adds every row as a RowDefinition plus one child at row MainGrid.Children.Count. Two-tile
 * rows are nested two-column grids. Tiles come from GetTile, and state is shared with the page
 * through MainGrid, Tiles, HeaderGrid, PageTitle and ZalriroAlerted, and across draws through
 * App.Version and local storage.
 */
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using MiriVan.Views.PopUps;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

using Application = Xamarin.Forms.Application;
using Grid = Xamarin.Forms.Grid;

namespace MiriVan.Views
{
    public partial class MainPage2 : BasePage
    {
        /// <summary>
        /// Redraws the whole home layout and can be awaited as a unit. The returned task finishes
        /// only after every popup push on the chosen path has been awaited and the closing delay
        /// has run. Because MainGrid is cleared and refilled on each call, calling it again
        /// replaces the tiles rather than adding to them, for example after login state changes.
        /// data supplies shop, gift card, course, sundry and client state. Settings, login state
        /// for most layouts, and the home salon come from ViewModel.Base.
        /// </summary>
        private async Task DrawTiles(MainPageData data)
        {
            // Any exception from SetAltLogo is swallowed here, so a logo failure never stops the
            // tiles from being drawn.
            try
            {
                // Only these two account codes switch to the alternate logo. The check runs before
                // any layout work, so the logo is already set even if a later step of the draw
                // throws.
                if (App.AccountCode == "ggh001" || App.AccountCode == "wkb001")
                {
                    SetAltLogo();
                }
            }
            catch
            {

            }
            // The header is enabled before any await below, so it can be used while the reminder
            // popups are waiting.
            this.HeaderGrid.IsEnabled = true;


            // This is the JALMETRA layout. The page title shows the home salon name, so HomeSalon.Salon
            // must already be loaded.
            if (App.IsJALMETRAApp)
            {
                // The title is made visible and switched to its JALMETRA style before its text is
                // set. On other flavours this method leaves PageTitle untouched.
                PageTitle.IsVisible = true;
                PageTitle.IsJALMETRAMainPageTitle = true;
                PageTitle.Text = ViewModel.Base.CoreData.HomeSalon.Salon.Name;
            }

            // Tiles is emptied on every draw, so anything added to it, such as the tip strip near
            // the end, only lasts until the next redraw.
            Tiles.RemoveRange(0, Tiles.Count);
            // Tile sizes come only from _Width, with a 15 margin on each side and a 15 gap between
            // the two half-width tiles. For example, _Width 390 gives a big tile 360 wide and 180
            // high, and a small tile 172.5 wide and 129.375 high (width less 7.5 for half the gap,
            // height at a 4:3 ratio).
            double big_tile_width = _Width - 30;
            // Two small tiles plus the 15 column spacing add up exactly to big_tile_width: 172.5 +
            // 15 + 172.5 = 360.
            double small_tile_width = (big_tile_width / 2) - 7.5;
            // Nothing here bounds _Width, so a width of 30 or less gives sizes at or below zero.
            // For example, _Width 0 gives a big width of -30, a small width of -22.5, a big height
            // of -15 and a small height of -16.875.
            double big_tile_height = big_tile_width * 0.5;
            double small_tile_height = small_tile_width * 0.75;

            // The JALMETRA path rebuilds MainGrid from nothing. Every other path clears it inside its
            // own branch, after the popups have been awaited, so the old tiles stay on screen
            // until then.
            if (App.IsJALMETRAApp)
            {
                // A row spacing of 15 matches both the 15 margin and the 15 column spacing inside
                // the two-tile grids, so the vertical and horizontal gaps between tiles are equal.
                MainGrid.RowSpacing = 15;
                MainGrid.Margin = new Thickness(15);
                // Children and RowDefinitions are cleared together so that the row-index rule
                // below starts again from zero. Clearing only one of them would leave stale rows
                // with no tile, or tiles that point at rows that no longer line up.
                MainGrid.Children.Clear();
                MainGrid.RowDefinitions.Clear();
                // StartAndExpand packs the grid at the top of its container. The rows keep their
                // fixed heights instead of stretching to fill the page.
                MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

                // Each row holds exactly one child, so MainGrid.Children.Count always equals the
                // index of the next row. Every add below passes Children.Count as the row and adds
                // its RowDefinition first. Adding a child without a row, or two children in one
                // row, would shift every later tile.
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                // The first row is placed at a literal row 0. Right after the clear,
                // Children.Count is also 0, so this matches the Children.Count rule used by every
                // later add. Salon and loyalty share this small row, and each tile is 172.5 wide
                // at _Width 390.
                MainGrid.Children.Add(new Grid()
                {
                    ColumnSpacing = 15,
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    },
                    Children = {
                        {GetTile(MainPageTile.MainPageTileType.MY_SALON,small_tile_width,small_tile_height),0,0 },
                        {GetTile(MainPageTile.MainPageTileType.LOYALTY,small_tile_width,small_tile_height),1,0 }
                    }
                }, 0, 0);


                // Booking always gets a full-width banner as the second row of this layout. At
                // _Width 390 the first two rows plus the spacing between them come to 129.375 + 15
                // + 180 = 324.375 high.
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                // The booking banner is wrapped in its own grid sized to the big tile. It lands in
                // row 1 because exactly one child is already present.
                MainGrid.Children.Add(new Grid()
                {
                    HeightRequest = big_tile_height,
                    WidthRequest = big_tile_width,
                    Children = {
                        GetTile(MainPageTile.MainPageTileType.BOOK_NOW,big_tile_width,big_tile_height)
                    }
                }, 0, MainGrid.Children.Count);

                // This branch needs an online shop, gift cards not hidden, and at least one
                // denomination. With all three, gift cards and shop share one small row. With only
                // one of them, that tile takes a full big row. With neither, no row is added.
                if (data.HasOnlineShop && ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
                {
                    // Any row added in this if/else chain takes index 2, after the salon and
                    // loyalty row and the booking banner. At most one of the three branches runs.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    // GIFTCARDS goes in column 0 and SHOP in column 1. Only the shop tile receives
                    // a link, data.OnlineShopLink. The gift card tile is created without one.
                    MainGrid.Children.Add(new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        },
                        Children = {
                            {GetTile(MainPageTile.MainPageTileType.GIFTCARDS,small_tile_width,small_tile_height),0,0 },
                            {GetTile(MainPageTile.MainPageTileType.SHOP,small_tile_width,small_tile_height,data.OnlineShopLink),1,0 }
                        }
                    }, 0, MainGrid.Children.Count);
                }
                else if (data.HasOnlineShop)
                {
                    // The shop fills a whole big row here because the combined check above failed
                    // while HasOnlineShop is true. That means gift cards are either hidden or have
                    // no denominations.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    var shop_lnk = data.OnlineShopLink;
                    MainGrid.Children.Add(
                        GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, shop_lnk), 0, MainGrid.Children.Count);
                }
                else if (ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0)
                {

                    // This branch is reached only when HasOnlineShop is false, so gift cards alone
                    // take the full-width row. The tile is created without a link.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(
                        GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                }

                // The Courses null check guards the Count access. An empty list adds no row.
                if (ViewModel.Base.CoreData.HomeSalon.Courses != null && ViewModel.Base.CoreData.HomeSalon.Courses.Courses.Count > 0)
                {
                    // The courses banner's index depends on what came before it. It is row 3 after
                    // a shop or gift card row, and row 2 when neither was added.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(
                        GetTile(MainPageTile.MainPageTileType.COURSES, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                }

                // The last row depends on login state: logout and my account when logged in,
                // register and app guide when not.
                MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                // The closing row reads login state from data.Client, so it reflects the snapshot
                // passed in. Its index ranges from 2, with no optional rows, to 4, with both a
                // shop or gift card row and courses, which makes it the fifth row.
                MainGrid.Children.Add(new Grid()
                {
                    ColumnSpacing = 15,
                    HeightRequest = small_tile_height,
                    WidthRequest = big_tile_width,
                    ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    },
                    Children = {
                        {GetTile((data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.REGISTER),small_tile_width,small_tile_height),0,0 },
                        {GetTile((data.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.APP_GUIDE),small_tile_width,small_tile_height),1,0 }
                    }
                }, 0, MainGrid.Children.Count);
            }
            else
            {
                // Each stored id is expected to hold a key, a comma, then a card name. arr[0]
                // looks up the expiry and arr[1] goes into the message. An id without a comma
                // throws, and the catch skips only that entry.
                var popup_list = MiriVan.Services.LocalStorageService.PopupScheduleStorage.GetIdList();
                // Each stored id is handled on its own. The loop awaits each PushAsync before
                // reading the next id, so several cards in range give several popups, in the order
                // GetIdList returns them.
                foreach (var popup_id in popup_list)
                {
                    try
                    {
                        // For an id such as "k1,Gold", arr[0] is "k1" and arr[1] is "Gold". Text
                        // after a second comma is split off into arr[2] and never appears in the
                        // message.
                        var arr = popup_id.Split(",");
                        // The expiry is looked up by the key alone. The card name in arr[1] is
                        // used only in the message text.
                        var expiry = MiriVan.Services.LocalStorageService.PopupScheduleStorage.Get(arr[0]);
                        // Expiries at or before the Unix epoch count as unset and are skipped.
                        // This covers a default DateTime as well.
                        if (expiry > new DateTime(1970, 1, 1))
                        {
                            // A reminder shows only when the card expires after today and less
                            // than 60 days away. For example, an expiry 10 days ahead shows "10
                            // days", while one exactly 60 days ahead is not shown.
                            if (expiry > DateTime.Today && expiry < DateTime.Today.AddDays(60))
                            {
                                // The entry is deleted before the popup is pushed, so each card is
                                // reminded at most once, even if the popup fails.
                                MiriVan.Services.LocalStorageService.PopupScheduleStorage.Delete(arr[0]);
                                // The day count is the whole-day part of the gap to today's
                                // midnight. An expiry later today at 15:00 passes the check above
                                // and reads "0 days", and an expiry 10 days ahead at noon still
                                // reads "10 days". The popup has a single "Ok" button.
                                await PopupNavigation.Instance.PushAsync(new AlertPopup("Yikes! " + arr[1] + " card and stamps will expire in " + expiry.Subtract(DateTime.Today).Days + " days. Hurry and book in before then to keep collecting stamps and earn a treat. If you run out of time, don’t worry, we’ll set up a new card for next time you visit.", "Ok"));
                            }
                        }
                    }
                    catch { }
                }

                // The popup runs only while App.Version is exactly "2.0". Appending "0" below
                // makes it "2.00", so later draws in the same run skip it.
                if (App.AccountCode == "reg001" && ViewModel.Base.Client.IsLoggedIn && App.Version == "2.0")
                {
                    // The booking data call is synchronous from here. It runs on every qualifying
                    // draw until the App.Version change below makes the "2.0" test fail.
                    var booking_data = ViewModel.Base.GetVelvelioBookingData();
                    // The message "dontshow" suppresses the popup but still falls through to the
                    // version change below.
                    if (booking_data.Message != "dontshow")
                    {
                        // The last known date defaults to today. It is replaced only when the call
                        // succeeded and its message parses as a date.
                        DateTime last_know_date = DateTime.Today;
                        // A failed call keeps today as the date, so the popup then receives a
                        // false success flag together with today's date.
                        if (booking_data.Success)
                        {
                            // This TryParse overload uses the current culture. The same message
                            // text can parse to different dates, or fail to parse, on devices with
                            // different regional settings.
                            if (DateTime.TryParse(booking_data.Message, out DateTime parsed_date))
                            {
                                last_know_date = parsed_date;
                            }
                        }
                        // The popup receives only the success flag and the resolved date. Nothing
                        // else from booking_data is passed on.
                        var popup = new VelvelioAlertPopup(booking_data.Success, last_know_date);
                        // BookNow is wired before the popup is pushed, so it is in place as soon
                        // as the popup appears. A tap pushes BrowseServicesPage, built from
                        // ViewModel.Base, onto this page's own navigation stack.
                        popup.BookNow += async (s, e) =>
                        {
                            await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
                        };
                        // Awaiting the push holds back the rest of the draw until PushAsync
                        // returns. That includes the App.Version change and all tile building.
                        await PopupNavigation.Instance.PushAsync(popup);
                    }
                    // This runs whether or not the popup was shown, which ends the check for the
                    // rest of the session.
                    App.Version += "0";
                }



                // This shows once per page instance and only to logged-out users. The flag is set
                // before the await, so a redraw while the popup is open does not show it again.
                if (App.AccountCode == "tay002" && !ZalriroAlerted && !ViewModel.Base.Client.IsLoggedIn)
                {
                    if (!ZalriroAlerted)
                    {
                        ZalriroAlerted = true;
                        // The message is three lines joined with Environment.NewLine, and the
                        // popup's button text is "Close".
                        var popup = new ZalriroAlertPopup("This is the new booking system." + Environment.NewLine + "Please create a new account!" + Environment.NewLine + "Thank you.", "Close");
                        // Register is wired before the push. Tapping it opens RegisterPage, built
                        // from ViewModel.Base, on this page's navigation stack.
                        popup.Register += async (s, e) =>
                        {
                            await Navigation.PushAsync(new RegisterPage(ViewModel.Base));
                        };
                        // Like the other popups, this push is awaited before any tile is built, so
                        // the old tiles stay in place while it is pending.
                        await PopupNavigation.Instance.PushAsync(popup);
                    }
                }

                // For this account the scaling happens before any branch, so every later use of
                // big_tile_height is 1.5 times taller. For example, 180 becomes 270. Small tiles
                // are unchanged.
                if (App.AccountCode == "wst001")
                {
                    big_tile_height = big_tile_height * 1.50;
                }

                // hob003 gets its own complete layout, including a one-off popup, and skips the
                // staged default layout entirely. Its six rows are: login or bookings with gift
                // cards; booking with shop; an EXTERNAL banner; a POINTS banner; colour menu with
                // offers; and gift cards with social.
                if (App.AccountCode == "hob003")
                {
                    // This shows only on or after the fixed start date, and only until the flag is
                    // saved. The flag is saved after the popup is pushed, so a failure in the push
                    // leaves it unsaved and the popup tries again next draw.
                    if (DateTime.Today >= new DateTime(2024, 9, 30) && !MiriVan.Services.LocalStorageService.HOBSubPopStorage.HasShown())
                    {
                        await PopupNavigation.Instance.PushAsync(new AlertPopup(
                           "Join THE BLOW DRY CLUB today & feel amazing with unlimited blow dries from just £150 per month!", "Ok"));
                        MiriVan.Services.LocalStorageService.HOBSubPopStorage.Save(true);
                    }

                    // The two-column sub-grids follow the same pattern throughout: column 0 and
                    // column 1 are each small_tile_width, with 15 spacing, on one small row of
                    // MainGrid.
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    // Logged-in users see MY_BOOKINGS in column 0 and others see LOGIN in the same
                    // spot, so the top row always holds two tiles.
                    MainPageTile btn1 = ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
                    topGrid.Children.Add(btn1, 0, 0);

                    // This gift card tile gets no link, unlike the gift card tile in the last row
                    // of this layout, which carries a fixed link.
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);

                    Grid btmGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    // Booking is a small tile in this layout and shares its row with the shop tile
                    // instead of taking a full-width banner.
                    btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);
                    // The shop link depends only on the last character of the account code, so
                    // another code ending in "4" would also get the first link.
                    var sh_lnk = App.AccountCode.EndsWith("4") ? "https://www.homecare-store.example/collections/mens" : "https://www.homecare-store.example?utm_source=app&utm_medium=affiliate&utm_campaign=affiliate_app";
                    btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, sh_lnk), 1, 0);
                    // Spacing, margin and alignment are set again on every draw, so they match the
                    // JALMETRA values of 15 and StartAndExpand whichever layout was shown before.
                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    // Auto rows size to the child's HeightRequest, which here is
                    // small_tile_height.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    MainGrid.Children.Add(topGrid, 0, 0);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // After topGrid, Children.Count is 1, so btmGrid lands in row 1. The EXTERNAL
                    // and POINTS banners that follow land in rows 2 and 3.
                    MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    // EXTERNAL and POINTS each fill a fixed big row, 180 high at _Width 390.
                    // Neither is given a link.
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.POINTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);


                    // The row definition is added before brGrid is built. The index is still read
                    // from Children.Count when the grid is added, which makes it row 4.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    // Salon.Name is lower-cased and searched for a substring, so any salon whose
                    // name contains it gets the alternate menu. A null name would throw here.
                    var col_lnk = this.ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("camden") ? "https://images.example/content/colour-menu-camden-update.pdf" : "https://images.example/content/colour-menu-update.pdf";
                    // Only COLOUR carries a link, the menu chosen above. OFFERS beside it gets
                    // none.
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.COLOUR, small_tile_width, small_tile_height, col_lnk), 0, 0);
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid btGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.homecare-store.example/collections/gift-cards/products/salons-gift-card-in-salons-only-1"), 0, 0);
                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
                    // btGrid becomes row 5, the sixth and last row for hob003. Its gift card tile
                    // carries a fixed link, unlike the top-row gift card tile.
                    MainGrid.Children.Add(btGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "hob004")
                {
                    // hob004 uses the same top row as hob003 but has only four rows in total:
                    // login or bookings with gift cards, a full-width booking tile, shop with
                    // offers, and gift cards with social.
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    MainPageTile btn1 = ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
                    topGrid.Children.Add(btn1, 0, 0);
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);


                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    MainGrid.Children.Add(topGrid, 0, 0);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // An Auto row holding a big tile takes the tile's own requested height.
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    // Rows 2 and 3 have fixed small heights that match the HeightRequest of the
                    // two-tile grids placed in them.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid btmGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    // The shop link is fixed here rather than taken from data, so HasOnlineShop
                    // and OnlineShopLink have no effect on this layout.
                    btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.homecare-store.example/collections/mens"), 0, 0);
                    btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    // This gift card tile carries its own fixed link, while the top-row gift card
                    // tile of this layout has none.
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.homecare-store.example/collections/gift-cards/products/man-gift-card-in-salon-only"), 0, 0);
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "hrt001")
                {
                    // hrt001 has four rows: loyalty with gift cards, a big booking row, salon with
                    // shop, and a last row whose two tiles both follow login state.
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                    };

                    // The top row does not depend on login state in this layout. The login and
                    // account tiles are in the last row.
                    MainPageTile btn1 = GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height);
                    topGrid.Children.Add(btn1, 0, 0);
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);


                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    // This layout uses fixed row heights throughout instead of Auto rows. Each row
                    // height equals the HeightRequest of the grid placed in it.
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    MainGrid.Children.Add(topGrid, 0, 0);


                    Grid topBoxGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = big_tile_height,
                        WidthRequest = big_tile_width,
                    };

                    // Only a small-sized BOOK_NOW tile goes into the big row. The grid has no
                    // column definitions, so the tile sits in a single cell that fills the row.
                    topBoxGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(topBoxGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid btGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };

                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                    // The shop tile always appears here and is passed data.OnlineShopLink whether
                    // or not HasOnlineShop is set.
                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, data.OnlineShopLink), 1, 0);
                    MainGrid.Children.Add(btGrid, 0, MainGrid.Children.Count);



                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    var col_lnk = this.ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("camden") ? "https://images.example/content/colour-menu-camden-update.pdf" : "https://images.example/content/colour-menu-update.pdf";
                    // Column 0 shows MY_BOOKINGS or LOGIN and column 1 shows MY_ACCOUNT or
                    // REGISTER, both chosen from ViewModel.Base.Client login state.
                    brGrid.Children.Add(this.ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height), 0, 0);
                    brGrid.Children.Add((this.ViewModel.Base.Client.IsLoggedIn) ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "tri003")
                {
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                    };

                    // tri003 has the same four-row shape as hrt001. Its top row pairs bookings or
                    // login with the salon tile, and its last row pairs loyalty with my account or
                    // register.
                    MainPageTile btn1 = this.ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
                    topGrid.Children.Add(btn1, 0, 0);
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 1, 0);


                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    MainGrid.Children.Add(topGrid, 0, 0);


                    Grid topBoxGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = big_tile_height,
                        WidthRequest = big_tile_width,
                    };

                    topBoxGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(topBoxGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid btGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                    // When there is no shop, an empty link is passed rather than skipping the
                    // tile.
                    var shLink = data.HasOnlineShop ? data.OnlineShopLink : "";
                    btGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, shLink), 1, 0);
                    MainGrid.Children.Add(btGrid, 0, MainGrid.Children.Count);



                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);
                    brGrid.Children.Add((this.ViewModel.Base.Client.IsLoggedIn) ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "sar001")
                {
                    // sar001 has four rows: bookings or login with loyalty, a wrapped booking
                    // banner, a full-width offers row, and salon with my account or app guide.
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                    };

                    MainPageTile btn1 = ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, small_tile_width, small_tile_height);
                    topGrid.Children.Add(btn1, 0, 0);
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 1, 0);


                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    MainGrid.Children.Add(topGrid, 0, 0);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    // The big booking tile is wrapped in its own grid so that the Auto row takes
                    // the wrapper's HeightRequest.
                    Grid topBoxGrid = new Grid()
                    {
                        HeightRequest = big_tile_height,
                        WidthRequest = big_tile_width,
                        Children = {
                        GetTile(MainPageTile.MainPageTileType.BOOK_NOW,big_tile_width,big_tile_height)
                        }
                    };
                    MainGrid.Children.Add(topBoxGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    // Offers fills a fixed big row and is given no link.
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                    // The type is picked inside the GetTile call, so logged-out users see
                    // APP_GUIDE in column 1 and logged-in users see MY_ACCOUNT.
                    brGrid.Children.Add(GetTile(ViewModel.Base.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.APP_GUIDE, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "leo001")
                {
                    // leo001 has four rows: salon with my account or register, a wrapped booking
                    // banner, a full-width bookings or login row, and loyalty with gift cards.
                    Grid topGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                    };

                    var btn2 = ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_ACCOUNT, small_tile_width, small_tile_height) : GetTile(MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height);
                    // btn2 is built first but placed in column 1, while the salon tile takes
                    // column 0.
                    topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                    topGrid.Children.Add(btn2, 1, 0);


                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    MainGrid.Children.Add(topGrid, 0, 0);
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    Grid topBoxGrid = new Grid()
                    {
                        HeightRequest = big_tile_height,
                        WidthRequest = big_tile_width,
                        Children = {
                        GetTile(MainPageTile.MainPageTileType.BOOK_NOW,big_tile_width,big_tile_height)
                    }
                    };
                    MainGrid.Children.Add(topBoxGrid, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    // The full-width row shows bookings to logged-in users and login to others.
                    var myBookingsButton = ViewModel.Base.Client.IsLoggedIn ? GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, big_tile_width, big_tile_height) : GetTile(MainPageTile.MainPageTileType.LOGIN, big_tile_width, big_tile_height);
                    MainGrid.Children.Add(myBookingsButton, 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "mdh002")
                {
                    // mdh002 uses only full-width rows: booking, a search link in a SHOP tile, an
                    // optional shop, loyalty and salon. That gives four or five rows, each 180
                    // high at _Width 390.
                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    // A SHOP tile is used here for a review search link. The real shop tile
                    // follows only when the salon has an online shop.
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.google.com/search?q=salon+reviews"), 0, MainGrid.Children.Count);
                    if (data.HasOnlineShop)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        // With a shop, the loyalty and salon banners move down one row, to rows 3
                        // and 4 instead of 2 and 3.
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, data.OnlineShopLink), 0, MainGrid.Children.Count);
                    }
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                }
                else if (App.AccountCode == "noc001")
                {

                    // noc001 has three full-width rows (booking, my account or register, and
                    // points) followed by one small row with salon and logout or app guide.
                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();

                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;
                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    // This holds a tile type, not a link, despite the name.
                    var shLink = this.ViewModel.Base.Client.IsLoggedIn ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER;
                    MainGrid.Children.Add(GetTile(shLink, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                    MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.POINTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                    MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                    Grid brGrid = new Grid()
                    {
                        ColumnSpacing = 15,
                        HeightRequest = small_tile_height,
                        WidthRequest = big_tile_width,
                        ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    }
                    };
                    brGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                    // Logged-in users get LOGOUT in column 1 and others get APP_GUIDE.
                    var btLink = this.ViewModel.Base.Client.IsLoggedIn ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.APP_GUIDE;
                    brGrid.Children.Add(GetTile(btLink, small_tile_width, small_tile_height), 1, 0);
                    MainGrid.Children.Add(brGrid, 0, MainGrid.Children.Count);
                }
                else
                {
                    // The default layout is built in stages: a top row picked by account, then a
                    // booking row, then account-specific extras, then at most one shop or gift
                    // card row from the chain below, then courses, and finally the shared bottom
                    // row.
                    MainGrid.RowSpacing = 15;
                    MainGrid.Margin = new Thickness(15);
                    MainGrid.Children.Clear();
                    MainGrid.RowDefinitions.Clear();
                    MainGrid.VerticalOptions = LayoutOptions.StartAndExpand;

                    //Top
                    if (App.AccountCode == "hai074")
                    {
                        // hai074 gets change details or register beside a points, loyalty or app
                        // guide tile. This account is also left out of the shared bottom row
                        // later, so these are its only login-related tiles.
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };
                        // For logged-in users, CHANGE_DETAILS takes the place that other layouts
                        // give to MY_ACCOUNT.
                        MainPageTile.MainPageTileType btnType = (ViewModel.Base.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.CHANGE_DETAILS : MainPageTile.MainPageTileType.REGISTER;
                        MainPageTile btn1 = GetTile(btnType, small_tile_width, small_tile_height);
                        topGrid.Children.Add(btn1, 0, 0);

                        // Logged-out users get the app guide. Logged-in users get points when
                        // points are enabled, otherwise loyalty.
                        MainPageTile.MainPageTileType loyaltyType = !ViewModel.Base.Client.IsLoggedIn ? MainPageTile.MainPageTileType.APP_GUIDE : ViewModel.Base.CoreData.Settings.IsPointsEnabled ? MainPageTile.MainPageTileType.POINTS :
                                                                                                                                                              MainPageTile.MainPageTileType.LOYALTY;
                        MainPageTile btn2 = GetTile(loyaltyType, small_tile_width, small_tile_height);
                        topGrid.Children.Add(btn2, 1, 0);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        // The top row is always row 0 in the default layout, so it is added with a
                        // literal 0 right after the clear above.
                        MainGrid.Children.Add(topGrid, 0, 0);
                    }
                    else if (App.AccountCode == "wst001")
                    {
                        // wst001 replaces the two-tile top row with a single salon banner. Because
                        // big_tile_height was scaled earlier, this row is 270 high at _Width 390.
                        Grid bookGrid = new Grid()
                        {
                            ColumnSpacing = 0,
                            HeightRequest = big_tile_height,
                            WidthRequest = big_tile_width,
                        };
                        bookGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, 0);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(bookGrid, 0, 0);
                    }
                    else if (App.AccountCode == "ble001" || App.AccountCode == "his001" || App.AccountCode == "sal008" || App.AccountCode == "spo002" || (App.AccountCode == "tbe002" && !data.HasOnlineShop))
                    {
                        // These codes get the same full-width salon banner. tbe002 gets it only
                        // without an online shop. With a shop, tbe002 falls through to the generic
                        // top row and gets a SHOP tile with its shop link there.
                        Grid bookGrid = new Grid()
                        {
                            ColumnSpacing = 0,
                            HeightRequest = big_tile_height,
                            WidthRequest = big_tile_width,
                        };
                        bookGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, big_tile_width, big_tile_height), 0, 0);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(bookGrid, 0, 0);
                    }
                    else if (App.AccountCode == "kkh001")
                    {
                        // kkh001 puts the salon tile in column 0 next to logout or register. Its
                        // loyalty tile appears in the bottom row instead.
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };


                        var st = this.ViewModel.Base.Client.IsLoggedIn ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.REGISTER;

                        MainPageTile btn2 = GetTile(st, small_tile_width, small_tile_height);
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 0, 0);
                        topGrid.Children.Add(btn2, 1, 0);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(topGrid, 0, 0);
                    }
                    else if (App.AccountCode == "fgs001")
                    {
                        // fgs001 has no two-tile top row. A single EXTERNAL tile, created at the
                        // small size with a fixed link, goes in a big row, which is row 0 because
                        // Children.Count is 0 after the clear.
                        MainPageTile btn = GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://short.example/offer");
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(btn, 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "gie001")
                    {
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };
                        // Salons are listed from local storage. Two salon tiles are added only
                        // when there are exactly two. Any other count leaves an empty top row that
                        // still takes space.
                        var salonData = MiriVan.Services.LocalStorageService.APISalonsLiteData.Get();
                        List<string> salonIds = new List<string>();

                        // Every stored salon is collected. Nothing here checks salonData or its
                        // Salons for null, so both must be present when this code runs.
                        foreach (var sd in salonData.Salons)
                        {
                            salonIds.Add(sd.SalonID);
                        }
                        if (salonIds.Count == 2)
                        {
                            foreach (var salonId in salonIds)
                            {
                                // Children.Count is used as the column, so the two salons land in
                                // columns 0 and 1.
                                topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height, salonId), topGrid.Children.Count, 0);
                            }

                        }
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }
                    else
                    {
                        // Every code not matched above gets this two-tile top row. The first tile
                        // comes from loyaltyType, and the second from secondType with the link
                        // lnk2.
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };
                        // The first tile defaults to MY_SALON and changes only for the two listed
                        // codes.
                        MainPageTile.MainPageTileType loyaltyType = MainPageTile.MainPageTileType.MY_SALON;
                        if (App.AccountCode == "ani001" || App.AccountCode == "arc002")
                        {
                            loyaltyType = MainPageTile.MainPageTileType.LOYALTY;
                        }
                        // The first tile gets no link, whichever type was chosen.
                        topGrid.Children.Add(GetTile(loyaltyType, small_tile_width, small_tile_height), 0, 0);

                        // The second tile defaults to LOYALTY. The checks below run in order and a
                        // later match overwrites an earlier one. For example, ani001 and arc002
                        // end on POINTS. Keep this order when adding codes.
                        MainPageTile.MainPageTileType secondType = MainPageTile.MainPageTileType.LOYALTY;
                        if (App.AccountCode == "smh003" || App.AccountCode == "hai003")
                        {
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        }

                        if (App.AccountCode == "asa001")
                            secondType = MainPageTile.MainPageTileType.GIFTCARDS;

                        // tbe002 reaches this generic branch only when HasOnlineShop is true, so
                        // its SHOP tile always receives data.OnlineShopLink through lnk2.
                        if (App.AccountCode == "sbk001" || App.AccountCode == "tbe002")
                            secondType = MainPageTile.MainPageTileType.SHOP;

                        if (App.AccountCode == "dac001")
                            secondType = MainPageTile.MainPageTileType.GIFTCARDS;

                        if (App.AccountCode == "mbb001")
                            secondType = MainPageTile.MainPageTileType.GIFTCARDS;
                        if (App.AccountCode == "hgl001" || App.AccountCode == "eob001")
                            secondType = MainPageTile.MainPageTileType.POINTS;

                        if (App.AccountCode == "wkb001")
                            secondType = MainPageTile.MainPageTileType.POINTS;

                        if (App.AccountCode == "bce001")
                            secondType = MainPageTile.MainPageTileType.POINTS;

                        if (App.AccountCode == "shb001")
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        if (App.AccountCode == "cbr002")
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        if (App.AccountCode == "gie001")
                            secondType = MainPageTile.MainPageTileType.MEET_THE_TEAM;

                        if (App.AccountCode == "hrt001")
                        {
                            secondType = MainPageTile.MainPageTileType.GIFTCARDS;
                        }
                        if (App.AccountCode == "ajh001")
                        {
                            secondType = MainPageTile.MainPageTileType.MEET_THE_TEAM;
                        }

                        if (App.AccountCode == "kli001")
                        {
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        }

                        if (App.AccountCode == "kao001")
                        {
                            secondType = MainPageTile.MainPageTileType.MEET_THE_TEAM;
                        }

                        if (App.AccountCode == "gry001")
                        {
                            // gry001 gets an EXTERNAL tile, and its fixed target is chosen in lnk2
                            // below.
                            secondType = MainPageTile.MainPageTileType.EXTERNAL;
                        }

                        // Courses replaces the default only when course data is present and
                        // non-empty. Otherwise the tile stays LOYALTY.
                        if (App.AccountCode == "gol001" && data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
                        {
                            secondType = MainPageTile.MainPageTileType.COURSES;
                        }
                        if (App.AccountCode == "hab002")
                        {
                            // For hab002 the second tile follows data.Client login state:
                            // CHANGE_DETAILS when logged in, REGISTER otherwise.
                            secondType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.CHANGE_DETAILS : MainPageTile.MainPageTileType.REGISTER;
                        }
                        if (App.AccountCode == "dic001" || App.AccountCode == "elb001")
                        {
                            secondType = MainPageTile.MainPageTileType.SOCIAL;
                        }
                        if (App.AccountCode == "ani001" || App.AccountCode == "arc002" || App.AccountCode == "lps002")
                        {
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        }
                        if (App.AccountCode == "thh001")
                        {
                            secondType = MainPageTile.MainPageTileType.POINTS;
                        }
                        if (App.AccountCode == "ygh001")
                        {
                            secondType = MainPageTile.MainPageTileType.EXTERNAL;
                        }
                        if (App.AccountCode == "gtb002")
                        {
                            secondType = MainPageTile.MainPageTileType.SOCIAL;
                        }
                        // An empty or null shop link keeps the default tile instead of showing a
                        // shop with no target.
                        if (App.AccountCode == "zen004" && !string.IsNullOrEmpty(data.OnlineShopLink))
                        {
                            // A zen004 salon with no shop link keeps the default LOYALTY tile, but
                            // lnk2 still passes the empty or null link along with it.
                            secondType = MainPageTile.MainPageTileType.SHOP;
                        }
                        if (App.AccountCode == "udh001")
                        {
                            // udh001's EXTERNAL target depends on substrings of the salon name,
                            // which lnk2 checks in order: "solent" first, then "water".
                            secondType = MainPageTile.MainPageTileType.EXTERNAL;
                        }

                        if (App.AccountCode == "ech002")
                        {
                            // ech002 gets COURSES without the data check used for gol001, so this
                            // tile appears even when there is no course data.
                            secondType = MainPageTile.MainPageTileType.COURSES;
                        }
                        if (App.AccountCode == "rhb003")
                        {
                            secondType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.CHANGE_DETAILS : MainPageTile.MainPageTileType.REGISTER;
                        }

                        // The first matching condition wins. Codes not listed get an empty link.
                        // The udh001 links depend on a substring of the salon name, and udh001
                        // with neither substring also gets an empty link.
                        var lnk2 = (App.AccountCode == "sbk001" || App.AccountCode == "zen004") ? data.OnlineShopLink :
                                   App.AccountCode == "gry001" ? "https://www.salon-one.example/promotions/" :
                                   App.AccountCode == "ygh001" ? "https://savings-club.salon-two.example/" :
                                   App.AccountCode == "udh001" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("solent") ? "https://www.google.com/search?q=stylist+reviews" :
                                   App.AccountCode == "udh001" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("water") ? "https://www.google.com/localservices/preprofile?spp=example" :
                                   (App.AccountCode == "tbe002" && data.HasOnlineShop) ? data.OnlineShopLink : "";
                        // lnk2 is passed whatever secondType is, so most codes hand GetTile an
                        // empty string here.
                        topGrid.Children.Add(GetTile(secondType, small_tile_width, small_tile_height, lnk2), 1, 0);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(topGrid, 0, 0);
                    }


                    // This account puts booking and gift cards side by side in one small row
                    // instead of the big booking row. The fallback shop row is added only when
                    // there is no online shop.
                    if (App.AccountCode == "spi005")
                    {
                        // Properties are set one by one instead of through an initializer. The
                        // result matches the other two-tile grids: 15 spacing and two small-width
                        // columns.
                        Grid topSectGrid = new Grid();
                        topSectGrid.HeightRequest = small_tile_height;
                        topSectGrid.WidthRequest = big_tile_width;
                        topSectGrid.ColumnSpacing = 15;
                        topSectGrid.ColumnDefinitions = new ColumnDefinitionCollection {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                    };

                        // For spi005, booking shrinks to a small tile beside gift cards, so this
                        // account has no big booking banner.
                        topSectGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, small_tile_width, small_tile_height), 0, 0);
                        topSectGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 1, 0);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(topSectGrid, 0, MainGrid.Children.Count);

                        if (!data.HasOnlineShop)
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                            MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-four.example/"), 0, MainGrid.Children.Count);
                        }
                    }
                    else
                    {
                        // Every default-layout account except spi005 gets a full-width booking
                        // banner right after the top row. gie001 gets BOOK_ONLINE with a fixed
                        // link, and everyone else gets BOOK_NOW with an empty link.
                        Grid topBoxGrid = new Grid()
                        {
                            HeightRequest = big_tile_height,
                            WidthRequest = big_tile_width,
                            Children = {
                            GetTile(App.AccountCode == "gie001" ? MainPageTile.MainPageTileType.BOOK_ONLINE : MainPageTile.MainPageTileType.BOOK_NOW,big_tile_width,big_tile_height, App.AccountCode == "gie001" ? "https://shop.salon-three.example/":"")
                        }
                        };
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(topBoxGrid, 0, MainGrid.Children.Count);
                    }

                    // From here on, each account-specific extra adds its own row in code order,
                    // and several can apply to one code. kkh001, for example, gets shop and gift
                    // card rows here, and loyalty in its bottom row.
                    if (App.AccountCode == "his001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }


                    // dgh002 always gets this fixed shop row. The shop and gift card chain below
                    // leaves dgh002 out of every branch, so it gets no second shop tile.
                    if (App.AccountCode == "dgh002")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-five.example/shop/"), 0, MainGrid.Children.Count);
                    }

                    // jac002 gets this fixed shop only without an online shop. With one, the chain
                    // below adds the salon's own shop instead, either beside gift cards or as a
                    // full-width banner.
                    if (App.AccountCode == "jac002" && !data.HasOnlineShop)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-six.example/products/"), 0, MainGrid.Children.Count);
                    }

                    // mci001 always gets this fixed shop row, and like dgh002 it is left out of
                    // every shop and gift card branch below.
                    if (App.AccountCode == "mci001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-seven.example/online-store/"), 0, MainGrid.Children.Count);
                    }

                    // bec001 gets a full-width social banner with no link.
                    if (App.AccountCode == "bec001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    // The external gift card tile appears only when the in-app gift card type is
                    // hidden, so the two never show together.
                    if (App.AccountCode == "tsy001" && ViewModel.Base.CoreData.Settings.GiftCardType == GiftCardType.DISABLED)
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height, "https://www.salon-eight.example/gift-vouchers"), 0, MainGrid.Children.Count);
                    }

                    // hmb001, hlg001 and agh001 each add one full-width OFFERS row, each with its
                    // own fixed link.
                    if (App.AccountCode == "hmb001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://myringgo.co.uk/bookparking/9448"), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "hlg001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://www.salon-nine.example/offers/"), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "agh001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, big_tile_width, big_tile_height, "https://www.salon-ten.example/offers/"), 0, MainGrid.Children.Count);
                    }

                    // Both codes share the same gift card link and layout.
                    if (App.AccountCode == "gie001" || App.AccountCode == "vgl001")
                    {
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://salon-three.giftcards.example/"), 0, 0);
                        // Column 1 follows data.Client login state: MY_ACCOUNT when logged in,
                        // REGISTER otherwise.
                        MainPageTile btn2 = GetTile((data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER, small_tile_width, small_tile_height);
                        topGrid.Children.Add(btn2, 1, 0);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        // A team banner follows, so these two accounts add two rows here: a small
                        // gift card row and a big team row.
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "dhs002")
                    {
                        // dhs002 and khh001 each add one MEET_THE_TEAM banner with no link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "khh001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    // reg001 always gets this fixed shop row. It is not left out of the chain
                    // below, so with an online shop it can get a second shop tile there.
                    if (App.AccountCode == "reg001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-eleven.example/collections/all-products"), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "kkh001")
                    {
                        // kkh001 adds a fixed-link shop row and a gift card row. The chain below
                        // leaves kkh001 out of the combined and gift-only branches, but not out of
                        // the shop-only branch.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-twelve.example/shop/"), 0, MainGrid.Children.Count);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "zap001")
                    {
                        // Adding the row before building the grid has the same effect, because the
                        // row index is taken from Children.Count at add time.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        // zap001 pairs gift cards with a SHOP tile that carries a fixed link.
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                        MainPageTile btn2 = GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon-thirteen.example/salon-reviews-uk/");
                        topGrid.Children.Add(btn2, 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "bam001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-fourteen.example/promotions/"), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "hcb001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "sbk001")
                    {
                        // sbk001 adds gift cards beside COURSES without checking course data. Its
                        // top row already holds the SHOP tile with the salon's shop link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                        MainPageTile btn2 = GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height);
                        topGrid.Children.Add(btn2, 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }

                    // From here to the end of the chain, at most one branch adds a row, so each
                    // account gets no more than one of these shop or gift card rows.
                    if (App.AccountCode == "tay002")
                    {
                        // tay002 gets a full-width gift card banner, wrapped in its own grid,
                        // whatever the gift card settings.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 0,
                            HeightRequest = big_tile_height,
                            WidthRequest = big_tile_width,
                        };

                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);

                    }
                    else if (App.AccountCode == "asa001" && data.HasOnlineShop && data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
                    {
                        // This row appears only when asa001 has both a shop and at least one
                        // course. Otherwise asa001 falls through to the later branches, where the
                        // combined or shop-only branch can still add its shop.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 0, 0);
                        var shLink = data.OnlineShopLink;
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, shLink), 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "kao001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        // kao001 always gets a big gift card banner here, whatever the gift card
                        // settings or denominations.
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "mbb001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        // mbb001 gets LOYALTY beside POINTS. Its top row already shows gift cards,
                        // set through secondType.
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.LOYALTY, small_tile_width, small_tile_height), 0, 0);
                        var shLink = data.OnlineShopLink;
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.POINTS, small_tile_width, small_tile_height), 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }

                    else if (App.AccountCode == "fgs001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        // fgs001 pairs gift cards with the salon tile, and neither is given a
                        // link.
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                        var shLink = data.OnlineShopLink;
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_SALON, small_tile_width, small_tile_height), 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }


                    else if (App.AccountCode == "chd003")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid topGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        // chd003 gets shop and offers, each with a fixed link. A social banner is
                        // added for this account near the end as well.
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon-fifteen.example/shop"), 0, 0);
                        topGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon-fifteen.example/news"), 1, 0);
                        MainGrid.Children.Add(topGrid, 0, MainGrid.Children.Count);
                    }
                    else if ((data.HasOnlineShop && ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0 &&
                             App.AccountCode != "tbe002" && App.AccountCode != "dgh002" && App.AccountCode != "mci001" && App.AccountCode != "kkh001" && App.AccountCode != "dac001") || App.IsPromoApp)
                    {
                        // This combined row needs a shop, visible gift cards and at least one
                        // denomination, unless App.IsPromoApp is true, which adds the row on its
                        // own. For example, a promo app with no shop still gets gift cards and a
                        // shop tile with the fixed link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid btmGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height), 0, 0);
                        // Promo apps and ico001 use a fixed shop link. Everyone else uses the
                        // salon's online shop link.
                        var shLink = (App.AccountCode == "ico001" || App.IsPromoApp) ? "https://www.salon-sixteen.example/shop/" : data.OnlineShopLink;
                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, shLink), 1, 0);
                        MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "tom002")
                    {
                        // tom002 pairs a shop tile with COURSES. It passes data.OnlineShopLink
                        // even when HasOnlineShop is false.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid btmGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 1, 0);
                        MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "hus002")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid btmGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        // hus002 gets gift cards and offers, each with a fixed link.
                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, "https://www.salon-seventeen.example/gift-vouchers/"), 0, 0);
                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon-seventeen.example/promotions/"), 1, 0);
                        MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                    }
                    else if (App.AccountCode == "zen004")
                    {
                        // zen004 reaches this branch only when the combined row did not match. It
                        // then gets a full-width gift card banner with a fixed link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        Grid btmGrid = new Grid()
                        {
                            HeightRequest = big_tile_height,
                            WidthRequest = big_tile_width
                        };

                        btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height, "https://salon-eighteen.vouchers.example/app/"), 0, 0);
                        MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                    }
                    else if (data.HasOnlineShop && (App.AccountCode != "dgh002" && App.AccountCode != "tbe002" && App.AccountCode != "mci001"))
                    {
                        // dgh002, tbe002 and mci001 are left out because they get shop tiles
                        // elsewhere: dgh002 and mci001 from their fixed rows above, and tbe002
                        // from its top row when it has a shop. ico001 gets a fixed link instead of
                        // the salon's.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        var lnk = App.AccountCode == "ico001" ? "https://www.salon-sixteen.example/shop/" : data.OnlineShopLink;
                        MainGrid.Children.Add(
                            GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, lnk), 0, MainGrid.Children.Count);
                    }
                    else if (ViewModel.Base.CoreData.Settings.GiftCardType != GiftCardType.DISABLED && data.SalonGiftCards.Denomination.Count > 0 &&
                             App.AccountCode != "spi005" && App.AccountCode != "tbe002" && App.AccountCode != "hus002" && App.AccountCode != "asa001" && App.AccountCode != "kkh001" && App.AccountCode != "zap001" &&
                             App.AccountCode != "dgh002" && App.AccountCode != "mci001" && App.AccountCode != "dac001")
                    {
                        // For the codes allowed here, reaching this branch means HasOnlineShop is
                        // false. Any of them with a shop would have matched the shop-only branch
                        // above.
                        if (App.AccountCode == "leh001" || App.AccountCode == "grm001" || App.AccountCode == "ygh001")
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                            Grid btmGrid = new Grid()
                            {
                                ColumnSpacing = 15,
                                HeightRequest = small_tile_height,
                                WidthRequest = big_tile_width,
                                ColumnDefinitions = {
                                new ColumnDefinition() { Width = small_tile_width },
                                new ColumnDefinition() { Width = small_tile_width }
                            }
                            };

                            // The online shop link is passed as the gift card target for these
                            // three accounts.
                            btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, small_tile_width, small_tile_height, data.OnlineShopLink), 0, 0);
                            // ygh001 gets a fixed-link shop tile in column 1. leh001 and grm001
                            // get SOCIAL there.
                            if (App.AccountCode == "ygh001")
                            {
                                MainPageTile b2 = GetTile(MainPageTile.MainPageTileType.SHOP, small_tile_width, small_tile_height, "https://www.salon-two.example/shop/");
                                btmGrid.Children.Add(b2, 1, 0);
                            }
                            else
                            {
                                btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height), 1, 0);
                            }
                            MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                        }
                        else
                        {
                            // Every other allowed code gets a full-width gift card banner with no
                            // link.
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                            MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.GIFTCARDS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                        }
                    }

                    // The null check on Sundries guards the Count access. Refreshments also need
                    // sundries enabled in settings.
                    if (data.Sundries != null && data.Sundries.SundriesCategories.Count > 0 && ViewModel.Base.CoreData.Settings.IsSundriesEnabled && App.AccountCode == "cll001")
                    {
                        // Refreshments is a cll001-only banner, placed after the shop and gift
                        // card row.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(
                            GetTile(MainPageTile.MainPageTileType.REFRESHMENTS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }


                    if (App.AccountCode == "psw001")
                    {
                        // psw001 adds a full-width team banner with no link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "spa001")
                    {
                        // spa001 always gets a team banner, then either a courses and offers row
                        // or an offers banner. It is also left out of the shared bottom row later.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                        // This uses the same course-data check as the general courses branch
                        // below, but here the result is a two-tile row. Because that branch is an
                        // else-if, spa001 never gets the general courses banner as well.
                        if (data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0)
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                            Grid btmGrid = new Grid()
                            {
                                ColumnSpacing = 15,
                                HeightRequest = small_tile_height,
                                WidthRequest = big_tile_width,
                                ColumnDefinitions = {
                                new ColumnDefinition() { Width = small_tile_width },
                                new ColumnDefinition() { Width = small_tile_width }
                            }
                            };

                            btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.COURSES, small_tile_width, small_tile_height), 0, 0);
                            var shLink = (App.AccountCode == "ico001" || App.IsPromoApp) ? "https://www.salon-sixteen.example/shop/" : data.OnlineShopLink;
                            btmGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon-nineteen.example/offers/"), 1, 0);
                            MainGrid.Children.Add(btmGrid, 0, MainGrid.Children.Count);
                        }
                        else
                        {
                            MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                            // Without courses, offers fills a big row, although the tile is
                            // created at the small size.
                            MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.OFFERS, small_tile_width, small_tile_height, "https://www.salon-nineteen.example/offers/"), 0, MainGrid.Children.Count);
                        }
                    }
                    else if (data.Courses_Data != null && data.Courses_Data.Courses != null && data.Courses_Data.Courses.Count > 0 && App.AccountCode != "gol001" && App.AccountCode != "sbk001" && App.AccountCode != "asa001" && App.AccountCode != "ech002" && App.AccountCode != "tom002" && App.AccountCode != "gie001")
                    {
                        // The general courses banner is skipped for codes that can show courses
                        // elsewhere: gol001 and ech002 in the top row, sbk001, asa001 and tom002
                        // in two-tile rows above, and gie001.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.COURSES, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "dem001")
                    {
                        // dem001 adds two EXTERNAL tiles with fixed links, then a team banner,
                        // then a points tile beside a social tile.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        Grid btmGrid1 = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        btmGrid1.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://www.maker.example/"), 0, 0);
                        btmGrid1.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://www.maker.example/feature/salon-app/"), 1, 0);
                        MainGrid.Children.Add(btmGrid1, 0, MainGrid.Children.Count);

                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);

                        Grid btmGrid2 = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };

                        btmGrid2.Children.Add(GetTile(MainPageTile.MainPageTileType.POINTS, small_tile_width, small_tile_height, "https://www.maker.example/"), 0, 0);
                        btmGrid2.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, small_tile_width, small_tile_height, "https://www.maker.example/feature/salon-app/"), 1, 0);
                        MainGrid.Children.Add(btmGrid2, 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "cam002")
                    {
                        // cam002 adds a team banner and buz001 a fixed-link shop banner, each full
                        // width.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "buz001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-twenty.example/"), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "cll001")
                    {
                        // cll001 and woo001 each get a second BOOK_NOW banner that carries a fixed
                        // link.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height, "https://www.thanku.app/?tuid=00000000035"), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "woo001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.BOOK_NOW, big_tile_width, big_tile_height, "https://thanku.app/?tuid=00000001380"), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "thh001")
                    {
                        // thh001 adds a full-width bookings banner, which shows whether or not the
                        // user is logged in.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MY_BOOKINGS, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }

                    // Every account except these two gets the two-tile bottom row. The row height
                    // and grid height expressions must stay identical so that the row matches its
                    // content.
                    if (App.AccountCode != "hai074" && App.AccountCode != "spa001")
                    {
                        // dac001 uses square tiles. For example, a width of 172.5 gives a height
                        // of 345, twice the width. bar001 uses a 40-high strip.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = (App.AccountCode == "dac001") ? small_tile_width * 2 : (App.AccountCode == "bar001") ? 40 : small_tile_height });
                        // The grid's HeightRequest uses the same expression as its row. bar001
                        // asks for 40, and all accounts other than dac001 and bar001 use
                        // small_tile_height, 129.375 at _Width 390.
                        Grid bottomGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = (App.AccountCode == "dac001") ? small_tile_width * 2 : (App.AccountCode == "bar001") ? 40 : small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                        new ColumnDefinition() { Width = small_tile_width },
                        new ColumnDefinition() { Width = small_tile_width }
                        }
                        };
                        // The first tile defaults to logout or register, and the second to my
                        // account or app guide. The checks below override them in order, and a
                        // later match wins.
                        MainPageTile.MainPageTileType bbtType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.REGISTER;
                        // dhs002 swaps register for the app guide in column 0. Its column 1 below
                        // then swaps the app guide for register.
                        if (App.AccountCode == "dhs002")
                        {
                            bbtType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.APP_GUIDE;
                        }
                        if (App.AccountCode == "wst001")
                        {
                            // wst001 uses the APP_GUIDE_2 pair here and the PRICES pair in column
                            // 1, both switched on login state.
                            bbtType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.APP_GUIDE_2 : MainPageTile.MainPageTileType.APP_GUIDE_2_LOGIN;
                        }
                        if (App.AccountCode == "kkh001" || App.AccountCode == "ble001")
                        {
                            // kkh001 and ble001 get my account or app guide in column 0. For
                            // ble001, column 1 below then becomes logout or register.
                            bbtType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.APP_GUIDE;
                        }
                        if (App.AccountCode == "gie001")
                        {
                            // gie001 always shows the salon tile in column 0, whatever the login
                            // state.
                            bbtType = MainPageTile.MainPageTileType.MY_SALON;
                        }

                        // The hai074 test here can never be true, because this block excludes
                        // hai074.
                        MainPageTile.MainPageTileType sideTileType = App.AccountCode == "hai074" ? MainPageTile.MainPageTileType.POINTS : ((data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.APP_GUIDE);
                        if (App.AccountCode == "dhs002")
                        {
                            sideTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.MY_ACCOUNT : MainPageTile.MainPageTileType.REGISTER;
                        }
                        if (App.AccountCode == "wst001")
                        {
                            sideTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.PRICES : MainPageTile.MainPageTileType.PRICES_LOGIN;
                        }
                        if (App.AccountCode == "kkh001")
                        {
                            // kkh001 shows LOYALTY in column 1 whatever the login state.
                            sideTileType = MainPageTile.MainPageTileType.LOYALTY;
                        }
                        if (App.AccountCode == "ble001")
                        {
                            sideTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.REGISTER;
                        }
                        if (App.AccountCode == "gie001")
                        {
                            sideTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.APP_GUIDE;
                        }
                        if (App.AccountCode == "tri003")
                        {
                            sideTileType = MainPageTile.MainPageTileType.GIFTCARDS;
                        }
                        if (App.AccountCode == "rhb003")
                        {
                            // rhb003 overrides both tiles: POINTS in column 0, and logout or app
                            // guide in column 1.
                            bbtType = MainPageTile.MainPageTileType.POINTS;
                            sideTileType = (data.Client.IsLoggedIn) ? MainPageTile.MainPageTileType.LOGOUT : MainPageTile.MainPageTileType.APP_GUIDE;
                        }
                        if (App.AccountCode == "hab002")
                        {
                            bbtType = MainPageTile.MainPageTileType.EXTERNAL;
                            sideTileType = MainPageTile.MainPageTileType.LOYALTY;
                            // This account adds its own tiles with a prices link, so the shared
                            // add in the else branch is skipped.
                            bottomGrid.Children.Add(GetTile(sideTileType, small_tile_width, small_tile_height), 1, 0);
                            // The prices link goes to the EXTERNAL tile in column 0. LOYALTY in
                            // column 1 gets no link.
                            bottomGrid.Children.Add(GetTile(bbtType, small_tile_width, small_tile_height, "https://www.salon-twentyone.example/our-prices/"), 0, 0);
                        }
                        else if (App.AccountCode == "thh001")
                        {
                            // The link arguments here are plain keywords, not URLs.
                            bottomGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "review"), 1, 0);
                            bottomGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "tips"), 0, 0);
                        }
                        else
                        {
                            // For dac001 each tile height matches the square row height above.
                            bottomGrid.Children.Add(GetTile(sideTileType, small_tile_width, App.AccountCode == "dac001" ? small_tile_width * 2 : small_tile_height), 1, 0);
                            bottomGrid.Children.Add(GetTile(bbtType, small_tile_width, App.AccountCode == "dac001" ? small_tile_width * 2 : small_tile_height), 0, 0);
                        }
                        // The bottom row is the last row of the shared stages. Its index comes
                        // from Children.Count, like every other row.
                        MainGrid.Children.Add(bottomGrid, 0, MainGrid.Children.Count);
                    }


                    // This adds a second bottom row after the shared one, with FAQ and team links.
                    if (App.AccountCode == "hab002")
                    {
                        Grid bottomGrid = new Grid()
                        {
                            ColumnSpacing = 15,
                            HeightRequest = small_tile_height,
                            WidthRequest = big_tile_width,
                            ColumnDefinitions = {
                            new ColumnDefinition() { Width = small_tile_width },
                            new ColumnDefinition() { Width = small_tile_width }
                        }
                        };
                        bottomGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, small_tile_width, small_tile_height, "https://www.salon-twentyone.example/informationfaqs/"), 0, 0);
                        bottomGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.MEET_THE_TEAM, small_tile_width, small_tile_height, "https://www.salon-twentyone.example/meet-the-team/"), 1, 0);
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = small_tile_height });
                        MainGrid.Children.Add(bottomGrid, 0, MainGrid.Children.Count);
                    }


                    if (App.AccountCode == "rdz001")
                    {
                        // rdz001, mod003, ihb001 and chd003 each add one full-width row after the
                        // bottom row, so these tiles sit below the login-related tiles.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://www.salon-twentytwo.example/"), 0, MainGrid.Children.Count);
                    }

                    if (App.AccountCode == "mod003")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.EXTERNAL, big_tile_width, big_tile_height, "https://www.salon-twentythree.example/gallery/"), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "ihb001")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SHOP, big_tile_width, big_tile_height, "https://g.page/r/example/review"), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "chd003")
                    {
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = big_tile_height });
                        MainGrid.Children.Add(GetTile(MainPageTile.MainPageTileType.SOCIAL, big_tile_width, big_tile_height), 0, MainGrid.Children.Count);
                    }
                    if (App.AccountCode == "hab002")
                    {
                        // The tip strip has a fixed 60-high row to match its HeightRequest.
                        MainGrid.RowDefinitions.Add(new RowDefinition() { Height = 60 });
                        // The strip starts at zero scale on both axes and is turned 180 degrees
                        // around Y. It fills the width, with 10 padding around a 40-high image.
                        StackLayout tipStk = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 60,
                            BackgroundColor = AppConstants.GetColors().TextOnBackground,
                            Padding = new Thickness(10),
                            ScaleX = 0,
                            ScaleY = 0,
                            RotationY = 180,
                            Children = {
                            new CachedImage(){
                                 // The image is given by name as a string source. AspectFit keeps
                                 // its proportions inside the 40-high slot.
                                 HeightRequest=40,
                                 HorizontalOptions=LayoutOptions.CenterAndExpand,
                                 VerticalOptions=LayoutOptions.CenterAndExpand,
                                 Source="ETIP",
                                 Aspect=Aspect.AspectFit
                                 }
                        }


                        };
                        Tiles.Add(tipStk);
                        TapGestureRecognizer tipTap = new TapGestureRecognizer();
                        // A new strip with its own handler is built on every draw. A tap awaits
                        // both scale steps, then picks the link and opens it.
                        tipTap.Tapped += async (s, e) =>
                        {
                            // The two 65 ms scale steps finish before the link opens, so the tap
                            // feedback plays first.
                            await tipStk.ScaleTo(0.96, 65, Easing.CubicInOut);
                            await tipStk.ScaleTo(1, 65, Easing.CubicInOut);
                            var lnk = "";
                            // The review search link is chosen by a substring of the home salon
                            // name.
                            if(ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("esher"))
                            {
                                lnk = "https://www.google.com/search?q=salon+reviews";
                            }
                        else
                            { 
                                lnk = "https://www.google.com/search?q=salon+branch+reviews";
                            }
                            // Launcher.OpenAsync hands the link to the system to open. The await
                            // is the last step of the tap handler.
                            await Launcher.OpenAsync(lnk);
                        };
                        tipStk.GestureRecognizers.Add(tipTap);
                        // The strip is the final child and row, placed at the index equal to the
                        // number of children before it.
                        MainGrid.Children.Add(tipStk, 0, MainGrid.Children.Count);
                    }

                }
            }

            // The method always ends with a 200 ms wait before it completes.
            await Task.Delay(200);
        }
    }
}
