/*
 * Tappable card that shows a name and price on one row and a duration beneath them, each value
 * held in a bindable string property. The constructor builds the labels from the current property
 * values, which are still the defaults at that point. Real values arrive later through
 * OnPropertyChanged, which copies each changed property into its label. A tap plays a short
 * shrink-and-restore animation and only then invokes the Clicked handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static MiriVan.Services.Constants;
using System.Threading.Tasks;

namespace MiriVan.Controls
{
    public class PopupServiceView : PancakeView
    {
        /// <summary>
        /// Defaults to an empty string; OnPropertyChanged only copies non-empty names into the
        /// label.
        /// </summary>
        public static readonly BindableProperty NameProperty = BindableProperty.Create(
            propertyName: "Name",
            returnType: typeof(string),
            declaringType: typeof(PopupServiceView),
            defaultValue: string.Empty,
            propertyChanged: null);

        /// <summary>
        /// Price and Duration default to "N.A.", which is what their labels show until a value is
        /// set.
        /// </summary>
        public static readonly BindableProperty PriceProperty = BindableProperty.Create(
            propertyName: "Price",
            returnType: typeof(string),
            declaringType: typeof(PopupServiceView),
            defaultValue: "N.A.",
            propertyChanged: null);

        public static readonly BindableProperty DurationProperty = BindableProperty.Create(
            propertyName: "Duration",
            returnType: typeof(string),
            declaringType: typeof(PopupServiceView),
            defaultValue: "N.A.",
            propertyChanged: null);

        /// <summary>
        /// Kept as fields so OnPropertyChanged can update the label text after construction.
        /// </summary>
        StackLayout InfoStack;
        Label NameLbl;
        Label PriceLbl;
        Label DescLbl;

        /// <summary>
        /// Public delegate field rather than an event, so callers can assign or replace it
        /// outright; it stays null until something is attached, hence the null-conditional call in
        /// TMTapped.
        /// </summary>
        public EventHandler Clicked;

        public PopupServiceView()
        {
            var appFonts = AppConstants.GetFonts();
            var appColors = AppConstants.GetColors();
            var appLabelSizes = AppConstants.GetLabelFontSizes();


            // Name, Price and Duration still hold their defaults here, so the initial texts are
            // "", "N.A." and "N.A.".
            NameLbl = new Label 
            { 
                Text = Name,
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Regular,
                FontSize = appLabelSizes.Medium,
            };

            // EndAndExpand plus end alignment pushes the price to the right edge of the row it
            // shares with the name.
            PriceLbl = new Label 
            { 
                Text = Price, 
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Bold,
                FontSize = appLabelSizes.Medium,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };

            DescLbl = new Label 
            { 
                Text = Duration,
                TextColor = appColors.TextOnBackground,
                FontFamily = appFonts.Italic,
                FontSize = appLabelSizes.Small,
                VerticalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.End
            };

            InfoStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { NameLbl, PriceLbl }
            };

            // Row 0 sizes to the name/price row, and row 1 takes the remaining height for the
            // duration.
            Grid gridStack = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                Children =
                {
                    { InfoStack, 0, 0 },
                    { DescLbl, 0, 1 },
                }
            };


            gridStack.RowDefinitions.Add(new RowDefinition(){ Height = GridLength.Auto });


            // Column 0 holds a 1-wide, 50-high BoxView in the background color as a thin vertical
            // strip; column 1 fills the rest with the text grid.
            var grid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    {
                        new BoxView { HeightRequest = 50, WidthRequest = 1, BackgroundColor = appColors.Background }, 0,0
                    },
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
        /// Runs after the base notification; each branch copies one changed bindable property into
        /// its label. An empty or null Name is ignored, leaving the previous text, while Duration
        /// and Price are copied as given, including empty values.
        /// </summary>
        protected override void OnPropertyChanged(
        [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == NameProperty.PropertyName && !string.IsNullOrEmpty(Name))
            {
                NameLbl.Text = Name;
            }
            if (propertyName == DurationProperty.PropertyName)
            {
                DescLbl.Text = Duration;
            }
            if (propertyName == PriceProperty.PropertyName)
            {
                PriceLbl.Text = Price;
            }
        }

        /// <summary>
        /// CLR wrappers over the bindable properties; setting them goes through SetValue and so
        /// triggers OnPropertyChanged.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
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
