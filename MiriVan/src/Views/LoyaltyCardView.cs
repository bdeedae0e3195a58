/*
 * Builds a loyalty card as a rounded panel with a header showing the card name, rows of numbered
 * circular stamp slots and a footer showing the validity text. Reward slots show an image instead
 * of a number, and tapping one opens a popup with the reward description. The card is built empty;
 * calling AddStamps after layout inserts the background image and then animates the collected
 * stamps in, one after another. Sizes, colours and images change for certain App.AccountCode
 * values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using MiriVan.Views.PopUps;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views
{
    /// <summary>
    /// Card panel that owns one LoyaltyStampView per stamp slot, in stamp-number order, so
    /// AddStamps can fill them by index.
    /// </summary>
    public class LoyaltyCardView : PancakeView
    {
        /// <summary>
        /// Slots in creation order; index 0 is stamp number 1.
        /// </summary>
        private List<LoyaltyStampView> StampViews;
        private Grid BgGrid;
        /// <summary>
        /// Created in the constructor but only added to BgGrid by AddStamps, once the card height
        /// is known.
        /// </summary>
        private CachedImage BgImage;
        /// <summary>
        /// Number of slots AddStamps fills, taken from card.CollectedStamps.
        /// </summary>
        private int ClientStamps;

        public string Name = "";

        /// <summary>
        /// stampsPerRow and stampSize are defaults that some account codes override before any
        /// layout is built.
        /// </summary>
        public LoyaltyCardView(LoyaltyCard card, int stampsPerRow = 4, int stampSize = 50)
        {
            Name = card.Name;

            if (App.AccountCode == "con001")
            {
                stampSize += 10;
            }
            if (App.AccountCode == "hrt001")
            {
                stampsPerRow = 3;
            }

            StampViews = new List<LoyaltyStampView>();

            ClientStamps = card.CollectedStamps;
            // Full rows plus a shorter final row for the remainder, e.g. 10 stamps at 4 per row
            // gives rows = 2 and extra = 2.
            var rows = card.TotalStamps / stampsPerRow;
            var extra = card.TotalStamps % stampsPerRow;
            // The name match ignores case because of ToLower; this flag switches colours here and
            // in each stamp view.
            bool isHrtBeauty = App.AccountCode == "hrt001" && card.Name.ToLower().Contains("beauty");

            var innerGrid = new Grid();
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            innerGrid.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = 3,
                Margin = App.AccountCode == "hrt001" ? new Thickness(10) : new Thickness(0, 0, 0, 5),
                BackgroundColor = isHrtBeauty ? Color.FromHex("#8eb9c9") : App.AccountCode == "hrt001" ? AppConstants.GetColors().Primary : AppConstants.GetColors().Primary.MultiplyAlpha(0.6),
                Children =
                {
                    new Label()
                    {
                        Text = card.Name,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnPrimary,
                        FontSize = App.AccountCode == "hrt001" ? AppConstants.GetLabelFontSizes().Large + 5 : AppConstants.GetLabelFontSizes().Medium
                    }
                }
            }, 0, 0);

            // Sits behind the stamp grid in BgGrid and is sized to the card height only in
            // AddStamps.
            BgImage = new CachedImage()
            {
                Source = (App.AccountCode == "sak003" || App.AccountCode == "ico001" || App.AccountCode == "zap001" || App.AccountCode == "ani001" || App.AccountCode == "arc002" || App.AccountCode == "tri003")
                    ? "LOYALTYBG" : "LOYALTY",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Aspect = Aspect.AspectFill,
                Opacity = App.AccountCode == "ico001" || App.AccountCode == "tri003" ? 1 : App.AccountCode == "hrt001" ? 0 : 0.6
            };

            // Counts across all rows so stamps are numbered from 1 continuously, not restarting in
            // each row.
            int stampCount = 0;

            for (int i = 0; i < rows; i++)
            {
                // Each full stamp row gets a fixed height of the stamp size plus 10 for its
                // vertical margins.
                innerGrid.RowDefinitions.Add(new RowDefinition() { Height = stampSize + 10 });

                var row = new Grid()
                {
                    HeightRequest = stampSize,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0, 5)
                };

                // Columns alternate star, fixed, star, fixed, star, so stamps are centred with
                // even gaps; 4 stamps of 50 give 9 columns with stamps at 1, 3, 5 and 7.
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                for (int j = 0; j < stampsPerRow; j++)
                {
                    stampCount++;

                    row.ColumnDefinitions.Add(new ColumnDefinition() { Width = stampSize });

                    string rewardMsg = "";

                    // Only the first reward whose StampRequired equals this stamp number is used;
                    // a reward with an empty description counts as no reward.
                    foreach (var lcr in card.Rewards)
                    {
                        if (lcr.StampRequired == stampCount)
                        {
                            rewardMsg = lcr.Description;
                            break;
                        }
                    }

                    var stampView = new LoyaltyStampView(stampCount, stampSize, isHrtBeauty, !string.IsNullOrEmpty(rewardMsg));

                    // The lambda captures this iteration's rewardMsg, so each slot shows its own
                    // description.
                    if (!string.IsNullOrEmpty(rewardMsg))
                    {
                        var tap = new TapGestureRecognizer();
                        tap.Tapped += (object s, EventArgs e) =>
                        {
                            var msg = new AlertPopup(rewardMsg, "Ok");
                            PopupNavigation.Instance.PushAsync(msg, true);
                        };
                        stampView.GestureRecognizers.Add(tap);
                    }

                    // Count - 1 is the fixed-width column added just above; the trailing star
                    // column is added after it.
                    row.Children.Add(stampView, row.ColumnDefinitions.Count - 1, 0);
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    StampViews.Add(stampView);
                }

                // Using the current child count as the row index puts the header at row 0 and each
                // stamp row below the previous one.
                innerGrid.Children.Add(row, 0, innerGrid.Children.Count);
            }

            // Builds the shorter final row the same way as a full row, with only `extra` slots,
            // centred by the same star columns.
            if (extra > 0)
            {
                var row = new Grid()
                {
                    HeightRequest = stampSize,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0, 5)
                };

                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                for (int i = 0; i < extra; i++)
                {
                    stampCount++;

                    row.ColumnDefinitions.Add(new ColumnDefinition() { Width = stampSize });

                    string rewardMsg = "";

                    foreach (var lcr in card.Rewards)
                    {
                        if (lcr.StampRequired == stampCount)
                        {
                            rewardMsg = lcr.Description;
                            break;
                        }
                    }

                    var stampView = new LoyaltyStampView(stampCount, stampSize, isHrtBeauty, !string.IsNullOrEmpty(rewardMsg));

                    if (!string.IsNullOrEmpty(rewardMsg))
                    {
                        var tap = new TapGestureRecognizer();
                        tap.Tapped += (object s, EventArgs e) =>
                        {
                            var msg = new AlertPopup(rewardMsg, "Ok");
                            PopupNavigation.Instance.PushAsync(msg, true);
                        };
                        stampView.GestureRecognizers.Add(tap);
                    }

                    row.Children.Add(stampView, row.ColumnDefinitions.Count - 1, 0);
                    row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    StampViews.Add(stampView);
                }

                innerGrid.Children.Add(row, 0, innerGrid.Children.Count);
            }


            // The footer is added with the child count as its row, so it always lands below the
            // last stamp row.
            innerGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            innerGrid.Children.Add(new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = 3,
                Margin = new Thickness(0, 5, 0, 0),
                BackgroundColor = isHrtBeauty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary,
                Children =
                {
                    new Label()
                    {
                        Text = card.ValidUntil,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnPrimary,
                        FontSize = AppConstants.GetLabelFontSizes().Medium
                    }
                }
            }, 0, innerGrid.Children.Count);


            // BgGrid is added before innerGrid in the same cell, so the background image draws
            // behind the stamps.
            var mainContent = new Grid();

            BgGrid = new Grid() { VerticalOptions = LayoutOptions.StartAndExpand };

            mainContent.Children.Add(BgGrid, 0, 0);
            mainContent.Children.Add(innerGrid, 0, 0);

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;
            BackgroundColor = isHrtBeauty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary;
            Margin = new Thickness(15, 15, 15, 0);
            CornerRadius = 5;

            Content = mainContent;

            // The card starts with zero vertical scale anchored at the top, so any scale-up grows
            // downward from the top edge.
            this.ScaleY = 0;
            this.AnchorY = 0;

            Border = new Border
            {
                Thickness = 2,
                Color = AppConstants.GetColors().TextOnPrimary.MultiplyAlpha(0.6),
                DrawingStyle = BorderDrawingStyle.Outside
            };

            // An expired card is dimmed and disabled, so reward taps do nothing, and an angled
            // label is laid over the same cell.
            if (card.IsExpired)
            {
                innerGrid.IsEnabled = false;
                innerGrid.Opacity = 0.35;
                mainContent.Children.Add(
                    new Label
                    {
                        Text = "EXPIRED",
                        FontFamily = AppConstants.GetFonts().Bold,
                        TextColor = AppConstants.GetColors().TextOnPrimary,
                        FontSize = AppConstants.GetLabelFontSizes().Large + 5,
                        Rotation = 15,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    }, 0, 0);
            }
        }

        /// <summary>
        /// Waits until the card has a real height before sizing the background, so it must run
        /// after the card is on screen. The stamps are filled in order and each animation finishes
        /// before the next starts. It relies on CollectedStamps not exceeding the number of slots.
        /// </summary>
        public async Task AddStamps(bool isHrtBeauty)
        {
            // Checks every 20 ms because Height stays zero or negative until the first layout
            // pass.
            while (this.Height <= 0)
                await Task.Delay(20);

            BgImage.HeightRequest = Height;

            // The child count check stops repeated calls from adding the background image twice.
            if (BgGrid.Children.Count <= 0)
            {
                BgGrid.Children.Add(BgImage, 0, 0);
            }

            for (int i = 0; i < ClientStamps; i++)
            {
                var stampView = StampViews[i];
                await stampView.AddStamp(isHrtBeauty);
            }
        }

    }

    /// <summary>
    /// One circular stamp slot: a filled circle, a bordered ring over it, and either a number label
    /// or a tinted reward image on top.
    /// </summary>
    public class LoyaltyStampView : Grid
    {
        /// <summary>
        /// Kept so AddStamp can move it above the stamp it animates in and recolour it.
        /// </summary>
        public View Content;

        /// <summary>
        /// Used for the content and the animated stamp; it is 10 smaller than the slot size for one
        /// account code, while the slot itself keeps the full size.
        /// </summary>
        private readonly int Size;
        private readonly bool HasReward;

        public LoyaltyStampView(int stampNo, int size, bool isHrtBty, bool hasReward = false)
        {
            Size = App.AccountCode == "cll001" ? size - 10 : size;
            HasReward = hasReward;

            HeightRequest = size;
            WidthRequest = size;

            // A corner radius of half the size turns the square view into a circle.
            var pv = new PancakeView
            {
                HeightRequest = size,
                WidthRequest = size,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(size / 2),
                BackgroundColor = AppConstants.GetColors().TextOnPrimary,
            };

            // A transparent copy of the circle that only draws the inner border ring, layered over
            // pv in the same cell.
            var pv2 = new PancakeView
            {
                HeightRequest = size,
                WidthRequest = size,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new CornerRadius(size / 2),
                BackgroundColor = Color.Transparent,
                Border = new Border
                {
                    Color = isHrtBty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary,
                    Thickness = 1,
                    DrawingStyle = BorderDrawingStyle.Inside
                }
            };

            Children.Add(pv, 0, 0);
            Children.Add(pv2, 0, 0);

            if (hasReward) //Create reward stamp
            {
                Content = new TintedImage()
                {
                    HeightRequest = Size,
                    WidthRequest = Size,
                    Source = App.AccountCode == "ico001" ? "LOYALTYSTAMP" : "LOGO_SQ",
                    Colour = isHrtBty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary,
                };
                Children.Add(Content, 0, 0);
            }
            else //Create normal stamp
            {
                Content = new Label
                {
                    HeightRequest = Size,
                    WidthRequest = Size,
                    Text = stampNo.ToString(),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = size / 2,
                    TextColor = isHrtBty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary
                };
                Children.Add(Content, 0, 0);
            }
        }

        /// <summary>
        /// Animates a filled circle into the slot and recolours the content so it stays readable on
        /// top of the fill.
        /// </summary>
        public async Task AddStamp(bool isHrtBeauty)
        {
            // Margin 4 and Size - 8 keep the fill inside the ring; with Size 50 it is 42 across
            // with radius 21. It starts invisible at 5x scale so the animation shrinks it onto the
            // slot.
            var stamp = new PancakeView
            {
                HeightRequest = Size - 8,
                WidthRequest = Size - 8,
                BackgroundColor = App.AccountCode == "sak003" ? AppConstants.GetColors().Button : isHrtBeauty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Primary,
                Margin = 4,
                CornerRadius = new CornerRadius((Size - 8) / 2),
                Opacity = 0,
                ScaleX = 5,
                ScaleY = 5
            };

            Children.Add(stamp, 0, 0);

            // Removing and re-adding Content moves it after the stamp in the child list, so it
            // draws on top of the fill.
            Children.Remove(Content);

            if (App.AccountCode == "mbb001")
            {
                // Children[0] is the base circle added first in the constructor.
                if (Children[0] is PancakeView pv)
                {
                    pv.BackgroundColor = isHrtBeauty ? Color.FromHex("#8eb9c9") : AppConstants.GetColors().Button;
                }
            }

            if (Content is TintedImage ti)
            {
                ti.Colour = AppConstants.GetColors().TextOnPrimary;
            }
            else if (Content is Label l)
            {
                l.TextColor = AppConstants.GetColors().TextOnPrimary;
            }

            Children.Add(Content, 0, 0);

            // The three animations run together, so the call finishes after the longest one, about
            // 300 ms.
            await Task.WhenAll(
                Task.Run(async () => await stamp.ScaleXTo(1, 200, Easing.SinInOut)),
                Task.Run(async () => await stamp.ScaleYTo(1, 300, Easing.SinInOut)),
                Task.Run(async () => await stamp.FadeTo(1, 150, Easing.Linear))
            );
        }
    }
}
