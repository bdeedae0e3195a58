/*
 * Tappable card that shows a team member's round image, name, and a duration/price row, or a
 * generic "Any team member" entry when IsAnyTM is true. The constructor builds the image frame and
 * labels from default property values. OnPropertyChanged then keeps them in sync: IsAnyTM toggles
 * the info row and the name text, Name, Duration and Price update their labels, and each non-empty
 * ImgSource swaps in a newly built CircleImage. Sizes, fonts and colors vary by App.AccountCode. A
 * tap plays a brief scale animation before invoking Clicked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static MiriVan.Services.Constants;
using MiriVan.Models;
using System.Threading.Tasks;

namespace MiriVan.Controls
{
    public class TeamMemberView : PancakeView
    {
        /// <summary>
        /// When true, the duration/price row is hidden and the name label shows a fixed text
        /// instead of Name.
        /// </summary>
        public static readonly BindableProperty IsAnyTMProperty = BindableProperty.Create(
            propertyName: "IsAnyTM",
            returnType: typeof(bool),
            declaringType: typeof(TeamMemberView),
            defaultValue: false,
            propertyChanged: null);

        public static readonly BindableProperty NameProperty = BindableProperty.Create(
            propertyName: "Name",
            returnType: typeof(string),
            declaringType: typeof(TeamMemberView),
            defaultValue: string.Empty,
            propertyChanged: null);

        /// <summary>
        /// Defaults to an empty string, which the constructor's ImgSource.Contains call reads
        /// before any value is set.
        /// </summary>
        public static readonly BindableProperty ImgSourceProperty = BindableProperty.Create(
            propertyName: "ImgSource",
            returnType: typeof(string),
            declaringType: typeof(TeamMemberView),
            defaultValue: "",
            propertyChanged: null);

        public static readonly BindableProperty PriceProperty = BindableProperty.Create(
            propertyName: "Price",
            returnType: typeof(string),
            declaringType: typeof(TeamMemberView),
            defaultValue: "N.A.",
            propertyChanged: null);

        public static readonly BindableProperty DurationProperty = BindableProperty.Create(
            propertyName: "Duration",
            returnType: typeof(string),
            declaringType: typeof(TeamMemberView),
            defaultValue: "N.A.",
            propertyChanged: null);

        StackLayout InfoStack;
        Label NameLbl;
        Label PriceLbl;
        Label DurationLbl;
        /// <summary>
        /// Replaced with a new CircleImage each time a non-empty ImgSource is set, after which
        /// ImageFrame.Content is pointed at the new one.
        /// </summary>
        CircleImage Image;
        PancakeView ImageFrame;

        /// <summary>
        /// Public delegate field rather than an event, so callers can assign or replace it
        /// outright; it stays null until something is attached.
        /// </summary>
        public EventHandler Clicked;

        public TeamMemberView()
        {
            var appFonts = AppConstants.GetFonts();
            var appColors = AppConstants.GetColors();
            var appLabelSizes = AppConstants.GetLabelFontSizes();



            // A 50×50 frame with corner radius 25 renders as a circle. Its background comes from
            // App.AccountCode: two listed codes use the button color, six use the primary color,
            // and any other code uses the text-on-background color. Because ImgSource still holds
            // its empty default here, the Contains test is false and the AspectFill circle branch
            // is the one built; later ImgSource values rebuild the image in OnPropertyChanged.
            ImageFrame = new PancakeView
            {
                HeightRequest = 50,
                WidthRequest = 50,
                CornerRadius = new CornerRadius(25),
                Padding = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = App.AccountCode == "tay002" || App.AccountCode == "olo001" ? appColors.Button :
                App.AccountCode == "zig001" || App.AccountCode == "ech002" || App.AccountCode == "nva001" || App.AccountCode == "tbe002" || App.AccountCode == "sal008" || App.AccountCode == "fdh001" ? appColors.Primary : appColors.TextOnBackground,
                Content = !ImgSource.Contains("LOGO_SQ")
                    ? Image = new CircleImage
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Source = ImgSource,
                        HeightRequest = App.AccountCode == "rhb003" ? 60 : 50,
                        WidthRequest = App.AccountCode == "rhb003" ? 60 : 50,
                        IsCircle = true,
                        Aspect = Aspect.AspectFill,
                    }
                    : Image = new CircleImage
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Source = ImgSource,
                        HeightRequest = App.AccountCode == "rhb003" ? 60 : 50,
                        WidthRequest = App.AccountCode == "rhb003" ? 60 : 50,
                        IsCircle = true,
                        Aspect = Aspect.AspectFit,
                        OverlayColor = App.AccountCode == "dem001" ? appColors.Button : appColors.Background,
                    }
            };

            // IsAnyTM and Name are at their defaults (false and empty), so this starts empty; the
            // "rhb003" account gets sizes 3 points larger here and on the other labels.
            NameLbl = new Label
            { 
                Text = IsAnyTM ? "Any team member" : Name,
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Regular,
                FontSize = App.AccountCode == "rhb003" ? appLabelSizes.Medium +3 : appLabelSizes.Medium,
            };

            DurationLbl = new Label 
            { 
                Text = Duration,
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Italic,
                FontSize = App.AccountCode == "rhb003" ? appLabelSizes.Small +3 : appLabelSizes.Small,
            };

            PriceLbl = new Label
            { 
                Text = Price, 
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Bold,
                FontSize = App.AccountCode == "rhb003" ? appLabelSizes.Medium + 3 : appLabelSizes.Medium,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };

            // Holds duration and price side by side; it is hidden whenever IsAnyTM is true, both
            // here and when that property changes.
            InfoStack = new StackLayout
            {
                IsVisible = !IsAnyTM,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0,10,0,0),
                Orientation = StackOrientation.Horizontal,
                Children = { DurationLbl, PriceLbl }
            };

            // Two Auto rows stack the name above the info row, and the pair is centered vertically
            // in its cell.
            var gridStack = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    { NameLbl, 0, 0 },
                    { InfoStack, 0, 1 },
                }
            };

            gridStack.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });


            // The image frame sits in an Auto column, with 10 units of spacing before the star
            // column that holds the text.
            var grid = new Grid
            {
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    { ImageFrame, 0,0 },
                    { gridStack, 1,0 },
                }
            };

            CornerRadius = new CornerRadius(5);
            BackgroundColor = Color.Transparent;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.EndAndExpand;
            Padding = new Thickness(10);
            Content = grid;

            // The handler awaits TMTapped so the animation and Clicked run in order for each tap.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += async (s, e) => await TMTapped();

            GestureRecognizers.Add(tapGesture);
        }

        /// <summary>
        /// Shrinks to 96% over 65 ms, scales back over another 65 ms, then raises Clicked, so
        /// subscribers are notified about 130 ms after the tap.
        /// </summary>
        private async Task TMTapped()
        {
            await this.ScaleTo(0.96, 65, Easing.CubicInOut);
            await this.ScaleTo(1, 65, Easing.CubicInOut);

            Clicked?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The base notification runs first; then each branch maps one changed property onto the
        /// prebuilt controls. The branches are independent, so the order of assignment matters: a
        /// non-empty Name set after IsAnyTM became true overwrites the fixed text.
        /// </summary>
        protected override void OnPropertyChanged(
        [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Turning IsAnyTM off restores Name, or an empty text when Name is null or empty.
            if (propertyName == IsAnyTMProperty.PropertyName)
            {
                InfoStack.IsVisible = !IsAnyTM;
                NameLbl.Text = IsAnyTM ? "Any team member" : string.IsNullOrEmpty(Name) ? "" : Name;
            }

            // Empty or null names are skipped, leaving whatever text is already shown.
            if (propertyName == NameProperty.PropertyName && !string.IsNullOrEmpty(Name))
            {
                NameLbl.Text = Name;
            }
            // Copied as given, including empty values and while IsAnyTM hides the row.
            if (propertyName == DurationProperty.PropertyName)
            {
                DurationLbl.Text = Duration;
            }
            // Empty sources are ignored, so the previous image stays. A source containing
            // "LOGO_SQ" becomes a non-circular AspectFit image of 40×40 (50×50 for "rhb003"), with
            // an overlay color chosen by account code: Background for two codes, Button for one,
            // transparent otherwise. Any other source becomes a circular AspectFill image of 50×50
            // (60×60 for "rhb003").
            if (propertyName == ImgSourceProperty.PropertyName && !string.IsNullOrEmpty(ImgSource))
            {
                Image = !ImgSource.Contains("LOGO_SQ")
                            ? new CircleImage
                                {
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Source = ImgSource,
                                    HeightRequest = App.AccountCode == "rhb003" ? 60 : 50,
                                    WidthRequest = App.AccountCode == "rhb003" ? 60 : 50,
                                    IsCircle = true,
                                    Aspect = Aspect.AspectFill,
                                }
                            : new CircleImage
                                {
                                    HorizontalOptions = LayoutOptions.Center,
                                    VerticalOptions = LayoutOptions.Center,
                                    Source = ImgSource,
                                    HeightRequest = App.AccountCode == "rhb003" ? 50 : 40,
                                    WidthRequest = App.AccountCode == "rhb003" ? 50 : 40,
                                    IsCircle = false,
                                    Aspect = Aspect.AspectFit,
                                    OverlayColor = App.AccountCode == "tay002" || App.AccountCode == "olo001" ? AppConstants.GetColors().Background :
                            App.AccountCode == "dem001" ? AppConstants.GetColors().Button : Color.Transparent,
                                };

                // Swapping the frame's content is what makes the new image visible; assigning the
                // Image field alone does not.
                ImageFrame.Content = Image;
            }

            // Price reaches PriceLbl only when it changes to a non-empty value while IsAnyTM is
            // false; toggling IsAnyTM later does not copy it again.
            if (!IsAnyTM)
            {
                if (propertyName == DurationProperty.PropertyName && !string.IsNullOrEmpty(Duration))
                {
                    DurationLbl.Text = Duration;
                }
                if (propertyName == PriceProperty.PropertyName && !string.IsNullOrEmpty(Price))
                {
                    PriceLbl.Text = Price;
                }
            }
           
        }

        /// <summary>
        /// CLR wrappers; each setter goes through SetValue, which raises OnPropertyChanged for the
        /// matching branch above.
        /// </summary>
        public bool IsAnyTM
        {
            get { return (bool)GetValue(IsAnyTMProperty); }
            set { SetValue(IsAnyTMProperty, value); }
        }


        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string ImgSource
        {
            get { return (string)GetValue(ImgSourceProperty); }
            set { SetValue(ImgSourceProperty, value); }
        }

        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public string Duration
        {
            get { return (string)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
    }
}
