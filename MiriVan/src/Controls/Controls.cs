/*
 * Defines three Xamarin.Forms views and the data type one of them is built from. SingleItemView is
 * a card that stacks a 150-unit image, gradient overlay and title above details and price labels;
 * its five bindable string properties are copied into those child views as they change.
 * StaticSizeLabel intercepts font size changes and assigns a size captured when it is created.
 * MainPageTile builds a tile from a MainPageTileData, choosing colours, fonts and layout by
 * App.AccountCode and by whether the tile is slim or overlaid. Both tappable views start at scale
 * zero, play a short press animation when tapped and then raise their public Clicked field.
 */
using System;
using System.Runtime.CompilerServices;
using MiriVan.Models;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace MiriVan.Controls
{
    /// <summary>
    ///     UI Control used for displaying a single item / service.
    /// </summary>
    public class SingleItemView : PancakeView
    {
        /// <summary>
        /// Background image in the top cell; OnPropertyChanged keeps its Source in step with
        /// BgImgSrc.
        /// </summary>
        private CachedImage BgImage;
        /// <summary>
        /// Title drawn over the image and gradient, pinned to the bottom of the 150-unit cell by
        /// its End text alignment.
        /// </summary>
        private Label DescLabel;

        /// <summary>
        /// Details and the two price labels sit below the image, one grid row each; details and
        /// alternate price are hidden when their text is null or empty.
        /// </summary>
        private Label DetailsLabel;
        private Label PriceLabel;
        private Label AltPriceLabel;

        /// <summary>
        /// Public delegate field rather than an event, so any holder can assign or replace it; the
        /// tap handler invokes it with null sender and null arguments.
        /// </summary>
        public EventHandler Clicked;

        /// <summary>
        /// The name string must equal the CLR property name, because OnPropertyChanged matches
        /// incoming names against PropertyName to decide which child view to update.
        /// </summary>
        static readonly BindableProperty BgImgSrcProperty = BindableProperty.Create(
        propertyName: "BgImgSrc",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Backs DescText, the title shown over the image.
        /// </summary>
        static readonly BindableProperty DescTextProperty = BindableProperty.Create(
        propertyName: "DescText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Backs DetailsText; an empty value hides DetailsLabel once the property is set.
        /// </summary>
        static readonly BindableProperty DetailsTextProperty = BindableProperty.Create(
        propertyName: "DetailsText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Backs PriceText, shown in the first centred bold price row.
        /// </summary>
        static readonly BindableProperty PriceTextProperty = BindableProperty.Create(
        propertyName: "PriceText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Backs AltPriceText, shown in a second price row that is hidden whenever the text set is
        /// null or empty.
        /// </summary>
        static readonly BindableProperty AltPriceTextProperty = BindableProperty.Create(
        propertyName: "AltPriceText",
        returnType: typeof(string),
        declaringType: typeof(SingleItemView),
        defaultValue: "",
        defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Builds the whole visual tree up front. The child labels and image read the bindable
        /// properties here, which still hold their "" defaults, so real values arrive later through
        /// OnPropertyChanged.
        /// </summary>
        public SingleItemView()
        {
            // 15 units of margin on the left, top and right and none at the bottom, so stacked
            // cards are separated by the next card's top margin.
            Margin             = new Thickness(15, 15, 15, 0);
            CornerRadius       = new CornerRadius(3);
            // The card background is the Primary colour for one account code and TextOnBackground
            // for all others; the overlay's gradient below uses the same choice so it blends into
            // the card.
            BackgroundColor = App.AccountCode == "sak003"
                                  ? AppConstants.GetColors().Primary
                                  : AppConstants.GetColors().TextOnBackground;
            // With the anchor at the top edge and ScaleY at 0, the card has no visible height and
            // grows downward from the top once its vertical scale is raised.
            AnchorY            = 0;
            ScaleY             = 0;

            // Outer grid: row 0 is a fixed 150 units for the image block and later rows size to
            // their labels.
            Grid o = new Grid
                     {
                         VerticalOptions = LayoutOptions.StartAndExpand,
                         RowDefinitions =
                         {
                             new RowDefinition
                             {
                                 Height = new GridLength(150.0, GridUnitType.Absolute)
                             },

                             new RowDefinition
                             {
                                 Height = new GridLength(0, GridUnitType.Auto)
                             }
                         }
                     };


            #region Bg Image, Color Overlay & Title Label

            // The image, overlay and title are layered in a single cell of grid g, and each is
            // held to 150 units so the stack lines up.
            BgImage = new CachedImage
                      {
                          HeightRequest     = 150,
                          Source            = BgImgSrc,
                          Aspect            = Aspect.AspectFill,
                          HorizontalOptions = LayoutOptions.FillAndExpand
                      };

            // Vertical gradient from the top centre to the bottom centre: transparent-ish (alpha
            // multiplied by 0.1) up to halfway, then deepening to the full card colour at the
            // bottom, so the lower half of the image fades into the card and the title stays
            // readable.
            PancakeView overlay = new PancakeView
                                  {
                                      HeightRequest            = 150,
                                      HorizontalOptions        = LayoutOptions.FillAndExpand,
                                      BackgroundGradientStartPoint = new Point(0.5, 0),
                                      BackgroundGradientEndPoint   = new Point(0.5, 1),
                                      BackgroundGradientStops = new Xamarin.Forms.PancakeView.GradientStopCollection
                                                                {
                                                                    new Xamarin.Forms.PancakeView.GradientStop
                                                                    {
                                                                        Color = App.AccountCode == "sak003"
                                                                                    ? AppConstants.GetColors().Primary
                                                                                                .MultiplyAlpha(0.1)
                                                                                    : AppConstants.GetColors()
                                                                                                  .TextOnBackground
                                                                                                  .MultiplyAlpha(0.1),
                                                                        Offset = 0.5f
                                                                    },

                                                                    new Xamarin.Forms.PancakeView.GradientStop
                                                                    {
                                                                        Color = App.AccountCode == "sak003"
                                                                                    ? AppConstants.GetColors()
                                                                                                  .Primary
                                                                                    : AppConstants.GetColors()
                                                                                                  .TextOnBackground,
                                                                        Offset = 1f
                                                                    }
                                                                }
                                  };

            // Text uses the Background colour so it contrasts with the card colour; one account
            // code gets the Large size plus 2, e.g. 20 if Large is 18.
            DescLabel = new Label
                        {
                            Margin             = new Thickness(10, 0),
                            Text               = DescText,
                            VerticalTextAlignment = TextAlignment.End,
                            TextColor          = AppConstants.GetColors().Background,
                            FontSize = App.AccountCode == "rhb003"
                                                    ? AppConstants.GetLabelFontSizes()
                                                                  .Large +
                                                          2
                                                    : AppConstants.GetLabelFontSizes()
                                                                  .Large,
                            LineBreakMode = LineBreakMode.TailTruncation
                        };

            // No row or column definitions, so all three children share the single cell and later
            // children draw on top: image, then overlay, then title.
            Grid g = new Grid
                     {
                         HeightRequest = 150,
                         Children =
                         {
                             BgImage,
                             overlay,
                             DescLabel
                         }
                     };

            // Column 0, row 0 is the fixed 150-unit row.
            o.Children.Add(g, 0, 0);

            #endregion


            // Adds a third auto-height row, giving the outer grid 150, Auto and Auto rows before
            // the price labels are placed.
            o.RowDefinitions.Add(new RowDefinition
                                 {
                                     Height = GridLength.Auto
                                 });


            #region Details & Price Labels

            // One account code gets the Medium font size here; all others get Small.
            DetailsLabel = new Label
                           {
                               Margin             = new Thickness(10, 0),
                               Text               = DetailsText,
                               VerticalTextAlignment =  TextAlignment.End,
                               TextColor          = AppConstants.GetColors().Background,
                               FontSize = App.AccountCode == "rhb003"
                                                       ? AppConstants.GetLabelFontSizes()
                                                                     .Medium
                                                       : AppConstants.GetLabelFontSizes()
                                                                     .Small,
                               LineBreakMode = LineBreakMode.TailTruncation
                           };

            // Row 1, directly under the image block.
            o.Children.Add(DetailsLabel, 0, 1);

            // Bottom margin of 10 leaves space below the price inside the card; top margin 2 keeps
            // it close to the details.
            PriceLabel = new Label
                         {
                             Margin                = new Thickness(10, 2, 10, 10),
                             Text                  = PriceText,
                             HorizontalTextAlignment = TextAlignment.Center,
                             HorizontalOptions     = LayoutOptions.FillAndExpand,
                             TextColor             = AppConstants.GetColors().Background,
                             FontSize = AppConstants.GetLabelFontSizes()
                                                    .Large,
                             FontFamily = AppConstants.GetFonts().Bold,
                             LineBreakMode = LineBreakMode.TailTruncation
                         };

            // At this point the grid holds g and DetailsLabel, so Children.Count is 2 and the
            // price goes to row 2.
            o.Children.Add(PriceLabel, 0, o.Children.Count);


             // Same styling as PriceLabel so the two price rows look alike.
             AltPriceLabel = new Label
                         {
                             Margin                = new Thickness(10, 2, 10, 10),
                             Text                  = AltPriceText,
                             HorizontalTextAlignment = TextAlignment.Center,
                             HorizontalOptions     = LayoutOptions.FillAndExpand,
                             TextColor             = AppConstants.GetColors().Background,
                             FontSize = AppConstants.GetLabelFontSizes()
                                                    .Large,
                             FontFamily = AppConstants.GetFonts().Bold,
                             LineBreakMode = LineBreakMode.TailTruncation
                         };

            // Children.Count is now 3, so the alternate price is placed in row 3, below the main
            // price.
            o.Children.Add(AltPriceLabel, 0, o.Children.Count);

            #endregion

            // The grid becomes the single content of the card.
            Content = o;

            // Tap feedback shrinks the card to 96% over 65 ms and restores it over another 65 ms,
            // about 130 ms in total, before Clicked is raised.
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
                          {
                              // Awaiting each ScaleTo runs the two steps in order; without the
                              // awaits both animations would start at once.
                              await this.ScaleTo(0.96f, 65, Easing.CubicInOut);
                              await this.ScaleTo(1,     65, Easing.CubicInOut);

                              // Raised only after the animation finishes; the null-conditional
                              // call skips it when no handler has been assigned.
                              Clicked?.Invoke(null, null);
                          };

            GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Copies each changed bindable property into its child view. Each check is a separate if,
        /// so a single notification updates at most one child, and names not listed pass through to
        /// the base behaviour only.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]
                                                  string propertyName = null)
        {
            // The base call runs first so the normal bindable notification still happens before
            // the child views are updated.
            base.OnPropertyChanged(propertyName);

            if (propertyName == BgImgSrcProperty.PropertyName)
            {
                BgImage.Source = BgImgSrc;
            }

            if (propertyName == DescTextProperty.PropertyName)
            {
                DescLabel.Text = DescText;
            }

            if (propertyName == PriceTextProperty.PropertyName)
            {
                PriceLabel.Text = PriceText;
            }

            if (propertyName == DetailsTextProperty.PropertyName)
            {
                // Visibility is recomputed only when DetailsText changes, so the row collapses
                // when the new value is null or empty and shows again when text is set.
                DetailsLabel.Text      = DetailsText;
                DetailsLabel.IsVisible = !string.IsNullOrEmpty(DetailsText);
            }
            
            if (propertyName == AltPriceTextProperty.PropertyName)
            {
                // Same pattern as the details row: an empty alternate price removes its row from
                // view rather than leaving a blank line.
                AltPriceLabel.Text      = AltPriceText;
                AltPriceLabel.IsVisible = !string.IsNullOrEmpty(AltPriceText);
            }
        }

        /// <summary>
        /// Typed wrapper over BgImgSrcProperty; setting it raises OnPropertyChanged with this name,
        /// which pushes the value into BgImage.Source.
        /// </summary>
        public string BgImgSrc
        {
            get => (string)GetValue(BgImgSrcProperty);
            set => SetValue(BgImgSrcProperty, value);
        }

        /// <summary>
        /// Typed wrapper over DescTextProperty; changes flow to DescLabel.Text.
        /// </summary>
        public string DescText
        {
            get => (string)GetValue(DescTextProperty);
            set => SetValue(DescTextProperty, value);
        }

        /// <summary>
        /// Typed wrapper over DetailsTextProperty; changes update both DetailsLabel text and
        /// visibility.
        /// </summary>
        public string DetailsText
        {
            get => (string)GetValue(DetailsTextProperty);
            set => SetValue(DetailsTextProperty, value);
        }

        /// <summary>
        /// Typed wrapper over PriceTextProperty; changes flow to PriceLabel.Text.
        /// </summary>
        public string PriceText
        {
            get => (string)GetValue(PriceTextProperty);
            set => SetValue(PriceTextProperty, value);
        }
        
        /// <summary>
        /// Typed wrapper over AltPriceTextProperty; changes update AltPriceLabel text and
        /// visibility.
        /// </summary>
        public string AltPriceText
        {
            get => (string)GetValue(AltPriceTextProperty);
            set => SetValue(AltPriceTextProperty, value);
        }
    }

/// <summary>
///     UI Control used for static size labels.
/// </summary>
public class StaticSizeLabel : Label
    {
        /// <summary>
        /// Captured per instance when the label is created, from the Large entry of the shared
        /// label sizes.
        /// </summary>
        readonly double originalSize = AppConstants.GetLabelFontSizes()
                                                         .Large;

        /// <summary>
        /// Overrides the pre-change notification: when FontSize is about to change, the base
        /// notification is skipped and FontSize is assigned the captured size instead; every other
        /// property passes through to the base.
        /// </summary>
        protected override void OnPropertyChanging(
            [CallerMemberName] string propertyName = null)
        {
            if (propertyName == FontSizeProperty.PropertyName)
                FontSize = originalSize;
            else
                base.OnPropertyChanging(propertyName);
        }
    }

/// <summary>
/// UI Control used for displaying the Home page tiles.
/// </summary>
public class MainPageTile : PancakeView
    {
        /// <summary>
        /// Public delegate field invoked with null sender and arguments after the tap animation;
        /// null when nothing is assigned.
        /// </summary>
        public EventHandler Clicked;

        /// <summary>
        /// Set only when the data has a title; otherwise it keeps its default null.
        /// </summary>
        public string Title;

        /// <summary>
        /// Constructs a Main Page Tile based on the passed data type
        /// and defines corresponding view, copy, and behaviour.
        /// </summary>
        /// <param name="data">This Data object defines the main properties of the tile view, copy, and sizes.</param>
        /// <param name="isSlimTile">Whether the tile is a large or slim tile.</param>
    public MainPageTile(MainPageTileData data, bool isSlimTile = false)
    {
        // One account code gets a 3-unit label margin instead of 5.
        var leo      = App.AccountCode == "leo001";
        var colours  = AppConstants.GetColors();

        // Nested conditional picks the title text colour by account code: a fixed hex colour for
        // one code, one of the palette's colours for the listed codes, and Background for any code
        // not listed.
        var textColour = App.AccountCode == "sak003"
                             ? Color.FromHex("#473729")
                             : App.AccountCode == "leo001"
                                 ? colours.TextOnPrimary
                                 : App.AccountCode == "coc001"
                                     ? colours.TextOnBackground
                                     : App.AccountCode == "gol001"
                                         ? colours.TextOnButton
                                         : App.AccountCode == "leh001"
                                             ? colours.Button
                                             : App.AccountCode == "tva001"
                                                 ? colours.TextOnPrimary
                                                 : App.AccountCode == "tri003"
                                                     ? colours.TextOnPrimary
                                                     : App.AccountCode == "ihb001"
                                                         ? colours.TextOnPrimary
                                                         : colours.Background;

        // Colour of the strip behind the title, again chosen by account code, with
        // TextOnBackground as the fallback; overlay tiles later reduce its alpha to 0.7.
        var labelColour    = App.AccountCode == "sak003"
                                 ? Color.FromHex("#D1CCBD")
                                 : App.AccountCode == "bla003"
                                     ? Color.FromHex("#F7B984")
                                     : App.AccountCode == "sbk001" ||
                                       App.AccountCode == "tay002" ||
                                       App.AccountCode == "tri003" ||
                                       App.AccountCode == "tbe002" ||
                                       App.AccountCode == "sjo001" ||
                                       App.AccountCode == "olo001"
                                         ? colours.Button
                                         : App.AccountCode == "coc001"
                                             ? colours.Background
                                             : App.AccountCode == "ihb001" ||
                                               App.AccountCode == "sal008"
                                                 ? colours.Primary
                                                 : colours.TextOnBackground;

        // The root grid takes the tile's requested size; its layout depends on the title, slim and
        // overlay flags below.
        var o = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions   = LayoutOptions.FillAndExpand,
                    HeightRequest     = data.Height,
                    WidthRequest      = data.Width
                };

        // When no placeholder is given, ImageSrc is reused as both the loading and the error
        // placeholder, so the image source itself is shown in those states.
        var backgroundImg = new CachedImage
                            {
                                HeightRequest = data.Height,
                                WidthRequest  = data.Width,
                                Aspect        = Aspect.AspectFill,
                                Source        = data.ImageSrc,
                                ErrorPlaceholder = string.IsNullOrEmpty(data.ImgPlaceholder)
                                                       ? data.ImageSrc
                                                       : data.ImgPlaceholder,
                                LoadingPlaceholder = string.IsNullOrEmpty(data.ImgPlaceholder)
                                                         ? data.ImageSrc
                                                         : data.ImgPlaceholder
                            };

        // Tiles without a title show only the background image; titled tiles add a coloured label
        // strip.
        if (data.HasTitle)
        {
            Title = data.Title;

            // Font size by account code: codes starting with "hob" get Medium minus 2 (14 if
            // Medium is 16), two codes get Large minus 2, one gets Large and all others Medium.
            var contentLabel = new Label
                               {
                                   Margin     = new Thickness(leo ? 3 : 5),
                                   Text       = data.Title,
                                   TextColor  = textColour,
                                   FontFamily = AppConstants.GetFonts()
                                                            .Regular,
                                   VerticalOptions = LayoutOptions.EndAndExpand,
                                   FontSize = App.AccountCode.StartsWith("hob")
                                                  ? AppConstants.GetLabelFontSizes()
                                                                .Medium -
                                                    2
                                                  : App.AccountCode == "noc001" ||
                                                    App.AccountCode == "gry001"
                                                      ? AppConstants
                                                                   .GetLabelFontSizes()
                                                                   .Large -
                                                        2
                                                      : App.AccountCode == "jac002"
                                                          ? AppConstants.GetLabelFontSizes().Large
                                                          : AppConstants.GetLabelFontSizes().Medium
                               };

            // Two account codes switch the title to the bold font after the label is built.
            if (App.AccountCode == "tom002" ||
                App.AccountCode == "bts002")
            {
                contentLabel.FontFamily = AppConstants.GetFonts().Bold;
            }

            // Centred title text for codes starting with "hob" and three listed codes; others keep
            // the label's default alignment.
            if (App.AccountCode.StartsWith("hob") ||
                App.AccountCode == "noc001" ||
                App.AccountCode == "tbe002" ||
                App.AccountCode == "tva001")
            {
                contentLabel.HorizontalTextAlignment = TextAlignment.Center;
            }

            // Strip holding the title. Overlay tiles use a 70% alpha background and a -1 bottom
            // margin so the strip overlaps the bottom edge of the image.
            var pa = new StackLayout
                     {
                         Orientation = StackOrientation.Vertical,
                         HorizontalOptions = LayoutOptions.FillAndExpand,
                         VerticalOptions = LayoutOptions.EndAndExpand,
                         WidthRequest = data.Width,
                         BackgroundColor = data.IsTileOverlay
                                              ? labelColour.MultiplyAlpha(0.7)
                                              : labelColour,
                         Padding = new Thickness(0),
                         Margin = new Thickness(left: 0,
                                              top: 0,
                                              right: 0,
                                              bottom: data.IsTileOverlay
                                                      ? -1
                                                      : 0),
                         Children = { contentLabel }
                     };

            // A slim tile shows only the 40-unit title strip, centred vertically; the background
            // image is not added to the grid in this branch.
            if (isSlimTile)
            {
                contentLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                contentLabel.VerticalTextAlignment =
                    TextAlignment.Center;
                pa.HeightRequest = 40;

                o.Children.Add(pa);
            }
            else
            {
                // Without overlay, the image and strip get separate rows: the image fills the star
                // row and the strip takes the second row beneath it.
                if (!data.IsTileOverlay)
                {
                    // Zero spacing keeps the strip flush against the image.
                    o.RowSpacing = 0;
                    o.Children.Clear();
                    o.RowDefinitions.Add(new RowDefinition
                                         {
                                             Height = GridLength.Star
                                         });
                    // The strip row sizes to its label for codes starting with "hob" and two
                    // listed codes, and is a fixed 25 units for all others, the double converting
                    // to an absolute GridLength.
                    o.RowDefinitions.Add(new RowDefinition
                                         {
                                             Height = App.AccountCode.StartsWith("hob") ||
                                                      App.AccountCode == "noc001" ||
                                                      App.AccountCode == "jac002"
                                                          ? GridLength.Auto
                                                          : 25
                                         });

                    o.Children.Add(backgroundImg,
                                   left: 0,
                                   top: 0);
                    o.Children.Add(pa,
                                   left: 0,
                                   top: 1);
                }
                else
                {
                    // With overlay, both views share cell 0,0 and the strip draws over the image,
                    // held at the bottom by its EndAndExpand vertical option.
                    o.Children.Add(backgroundImg,
                                   left: 0,
                                   top: 0);
                    o.Children.Add(pa,
                                   left: 0,
                                   top: 0);
                }
            }
        }
        else
        {
            // Untitled tile: the image alone fills the grid and Title stays null.
            o.Children.Add(backgroundImg,
                           left: 0,
                           top: 0);
        }

        // The tile takes the same size as the data and has square corners.
        HeightRequest = data.Height;
        WidthRequest  = data.Width;
        CornerRadius  = new CornerRadius(0);
        // Starts at zero scale and turned 180 degrees about the Y axis, so the tile is hidden and
        // flipped until its scale and rotation are changed.
        ScaleX        = 0;
        ScaleY        = 0;
        RotationY     = 180;

        // Same press feedback as SingleItemView: 96% for 65 ms, back to full size for 65 ms, then
        // Clicked.
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += async (s,
                              e) =>
                      {
                          await this.ScaleTo(0.96f,
                                             65,
                                             Easing.CubicInOut);
                          await this.ScaleTo(1,
                                             65,
                                             Easing.CubicInOut);

                          Clicked?.Invoke(null,
                                          null);
                      };

        GestureRecognizers.Add(tap);

        // Set last, after the grid's rows and children are in place.
        Content = o;
    }

    /// <summary>
    ///     Data for a single Main Page Tile.
    /// </summary>
    public class MainPageTileData
    {
        /// <summary>
        /// When false, the tile shows only its image and the other title settings are ignored.
        /// </summary>
        public bool HasTitle { get; set; }

        /// <summary>
        /// True layers the title strip over the image with 70% alpha; false puts it in its own row
        /// below the image.
        /// </summary>
        public bool IsTileOverlay { get; set; }

        /// <summary>
        /// Applied to the tile, its root grid and, outside the slim case, the background image.
        /// </summary>
        public double Height { get; set; }

        public double Width { get; set; }

        public string Title { get; set; }

        public string ImageSrc { get; set; }

        /// <summary>
        /// Optional; when null or empty, ImageSrc is used for both the loading and error
        /// placeholders.
        /// </summary>
        public string ImgPlaceholder { get; set; }
    }

    /// <summary>
    /// The defined Types of Main Page Tiles.
    /// </summary>
    public enum MainPageTileType
    {
        /// <summary>
        /// First member with value 0, so it is the default of any MainPageTileType field that is
        /// never assigned.
        /// </summary>
        NONE,
        EXTERNAL,
        BOOK_NOW,
        GIFTCARDS,
        SHOP,
        RECOMMENDATIONS,
        MY_SALON,
        LOYALTY,
        REFRESHMENTS,
        MY_ACCOUNT,
        MY_BOOKINGS,
        LOGIN,
        REGISTER,
        OFFERS,
        POINTS,
        COURSES,
        MY_ACCOUNT_WST,
        MY_BOOKINGS_WST,
        LOGIN_WST,
        REGISTER_WST,
        MEET_THE_TEAM,
        GIE_TEAM,
        COLOUR,
        SOCIAL,
        LOGOUT,
        APP_GUIDE,
        APP_GUIDE_2,
        APP_GUIDE_2_LOGIN,
        CHANGE_DETAILS,
        PRICES,
        PRICES_LOGIN,
        BOOK_ONLINE
    }
}
}
