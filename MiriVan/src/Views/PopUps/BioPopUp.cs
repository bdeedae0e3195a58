/*
 * Shows a team member's photo and biography in a scrollable card, with a round close button laid
 * over the top-right corner. The constructor builds the content, and OnSizeAllocated later sizes
 * the photo through the teamMemberImage field. For the hab002 account the public notes are split
 * by the given separator into five styled lines. Other accounts show the first name on an
 * inverted-colour banner followed by the unsplit notes.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Animations;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class BioPopUp : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Kept as a field so OnSizeAllocated can resize the photo into a square that follows the
        /// page width.
        /// </summary>
        CachedImage teamMemberImage;

        public BioPopUp(TeamMember teamMember, string separator)
        {
            // Taps on the dimmed background are captured by the popup rather than reaching the
            // page beneath.
            this.BackgroundInputTransparent = false;
            this.Animation = new FadeAnimation()
            {
                DurationIn = 200,
                DurationOut = 150,
                HasBackgroundAnimation = true,
                EasingIn = Easing.Linear,
                EasingOut = Easing.Linear,
            };

            StackLayout root = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0 };

            var defaultImg = teamMember.Imageurl;
            // Falls back to the bundled LOGO_SQ image when the URL is null or empty, or contains
            // "noimage" in any letter case, because ToLower runs before the check.
            if (string.IsNullOrEmpty(teamMember.Imageurl) || teamMember.Imageurl.ToLower().Contains("noimage"))
            {
                defaultImg = "LOGO_SQ";
            }

            teamMemberImage = new CachedImage
            {
                Source = defaultImg,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                BackgroundColor = AppConstants.GetColors().TextOnBackground
            };

            root.Children.Add(teamMemberImage);

            if (App.AccountCode == "hab002")
            {
                string[] texts = teamMember.PublicNotes.Split(separator);
                // Exactly five pieces are required; e.g. notes "A|B|C|D|E" with separator "|" give
                // five labels, one per piece in order. Any other count adds nothing, leaving only
                // the photo in the card.
                if (texts.Length == 5)
                {
                    var box = new StackLayout()
                    {
                        Margin = new Thickness(30),
                        Spacing = 20,
                        Orientation = StackOrientation.Vertical,
                        BackgroundColor = Color.Transparent
                    };
                    // Only the first piece uses the button colour; the font sizes run Large,
                    // Large, Medium, Large, Medium across the five pieces.
                    box.Children.Add(new Label()
                    {
                        Text = texts[0],
                        TextColor = AppConstants.GetColors().Button,
                        FontSize = AppConstants.GetLabelFontSizes().Large,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                    box.Children.Add(new Label()
                    {
                        Text = texts[1],
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Large,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                    box.Children.Add(new Label()
                    {
                        Text = texts[2],
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                    box.Children.Add(new Label()
                    {
                        Text = texts[3],
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Large,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                    box.Children.Add(new Label()
                    {
                        Text = texts[4],
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        FontSize = AppConstants.GetLabelFontSizes().Medium,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                    root.Children.Add(box);
                }
            } else
            {
                // Colours are inverted on this banner: the text-on-background colour fills it, and
                // the name is drawn in the page background colour.
                var div = new StackLayout
                {
                    Padding = new Thickness(30),
                    BackgroundColor = AppConstants.GetColors().TextOnBackground
                };

                div.Children.Add(new Label()
                {
                    Text = teamMember.FirstName,
                    TextColor = AppConstants.GetColors().Background,
                    FontSize = AppConstants.GetLabelFontSizes().Large,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                });
                root.Children.Add(div);
                // The full notes text goes below the banner as a single label, with no splitting
                // on the separator.
                root.Children.Add(new Label()
                {
                    Margin = new Thickness(30),
                    TextColor = AppConstants.GetColors().TextOnBackground,
                    FontSize = AppConstants.GetLabelFontSizes().Medium,
                    Text = teamMember.PublicNotes,
                });
            }
            

            var scroll = new SafeScrollView
            {
                Content = root,
            };

            // A 30 by 30 view with corner radius 15 renders as a circle around the tinted close
            // icon.
            var closeBtn = new PancakeView
            {
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15,
                BackgroundColor = AppConstants.GetColors().Button,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(15),
                Content = new TintedImage
                {
                    Source = "close_crc",
                    HeightRequest = 15,
                    WidthRequest = 15,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    ShouldTint = true,
                    Colour = AppConstants.GetColors().TextOnButton
                }
            };

            // PancakeView has no click event, so a tap recognizer supplies the close behaviour.
            TapGestureRecognizer btnTapped = new TapGestureRecognizer();
            btnTapped.Tapped += async (s, e) =>
            {
                await Close();
            };

            closeBtn.GestureRecognizers.Add(btnTapped);

            var stackOut = new Grid();

            // Both children share cell (0,0). The close button is added second, so it draws above
            // the scroll view, and its End and Start options pin it top-right over the photo.
            stackOut.Children.Add(scroll, 0, 0);
            stackOut.Children.Add(closeBtn, 0, 0);

            var layout = new PancakeView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(50),
                Padding = 0,
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = new CornerRadius(10),
                Content = stackOut
            };

            this.Content = layout;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The outer card has a 50-unit margin on each side, hence 100 is subtracted: on a
            // 400-wide page the photo becomes 300 by 300.
            var newWidth = (width - 100);

            teamMemberImage.WidthRequest = newWidth;
            teamMemberImage.HeightRequest = newWidth;
        }

        async Task Close()
        {
            // Pops the top entry of the plugin's popup stack, with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
