/*
 * Draws a tappable rounded panel holding an optional image beside an optional label, coloured from
 * the app's theme colours and styled per account code. The constructor builds the image, label and
 * two-column grid once and keeps them in fields. After that, OnPropertyChanged pushes each
 * bindable property change into those child views, so values set from XAML after construction are
 * what finally reach the screen. A tap runs HandleTouch, which raises Clicked, executes Command
 * and plays a short press animation, in an order set by AnimateBeforeAction.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MiriVan.Services;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public class PancakeButton : PancakeView
    {
        /// <summary>
        /// Every property binds two-way. Defaults are text size 15, image size 0, spacing 10
        /// between image and text, no shadow, and the action before the animation.
        /// </summary>
        public static readonly BindableProperty IsBGButtonProperty = BindableProperty.Create(nameof(IsBGButton), typeof(bool), typeof(PancakeButton), false, BindingMode.TwoWay);
        public static readonly BindableProperty ShadowTypeProperty = BindableProperty.Create(nameof(ShadowType), typeof(PanckakeButtonShadowType), typeof(PancakeButton), PanckakeButtonShadowType.None, BindingMode.TwoWay);
        public static readonly BindableProperty ContentColorProperty = BindableProperty.Create(nameof(ContentColor), typeof(Color), typeof(PancakeButton), Color.White, BindingMode.TwoWay);
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(PancakeButton), 15.0, BindingMode.TwoWay);
        public static readonly BindableProperty ImageSizeProperty = BindableProperty.Create(nameof(ImageSize), typeof(double), typeof(PancakeButton), 0.0, BindingMode.TwoWay);

        public static readonly BindableProperty ImgSourceProperty = BindableProperty.Create(nameof(ImgSource), typeof(string), typeof(PancakeButton), "", BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(Command), typeof(PancakeButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(string), typeof(PancakeButton), null, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(PancakeButton), "", BindingMode.TwoWay);

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(PancakeButton), 10.0, BindingMode.TwoWay);
        public static readonly BindableProperty AnimateBeforeActionProperty = BindableProperty.Create(nameof(AnimateBeforeAction), typeof(bool), typeof(PancakeButton), false, BindingMode.TwoWay);

        /// <summary>
        /// These child views are created in the constructor. OnPropertyChanged checks them for null
        /// because the constructor's own BackgroundColor and ContentColor assignments raise changes
        /// before these fields are assigned.
        /// </summary>
        Label _Label;
        TintedImage _Image;
        Grid _Grid;

        /// <summary>
        /// This is a public delegate field, not an event. HandleTouch invokes it with the button as
        /// sender and empty event args.
        /// </summary>
        public EventHandler Clicked;

        public enum PanckakeButtonShadowType
        {
            None,
            Small,
            Medium
        }

        public PancakeButton()
        {

            // IsBGButton still holds its default false here, so construction takes the else
            // branch. A later IsBGButton change reapplies the colours in OnPropertyChanged.
            if (IsBGButton)
            {
                BackgroundColor = AppConstants.GetColors().Background;
                ContentColor = AppConstants.GetColors().Button;
            }
            else
            {
                BackgroundColor = AppConstants.GetColors().Button;
                ContentColor = AppConstants.GetColors().Background;
            }



            // Built from the property defaults, an empty source and size 0, so it starts hidden
            // until ImgSource and ImageSize are set.
            _Image = new TintedImage
            {
                IsVisible = !string.IsNullOrEmpty(ImgSource),
                Source = ImgSource,
                ShouldTint = false,
                HeightRequest = ImageSize,
                WidthRequest = ImageSize,
                Aspect = Aspect.AspectFit

            };;

            // Text is still the empty default here, so the label starts hidden. Casing, font
            // family and font size vary by account code, with upper case as the fallback.
            _Label = new Label
            {
                IsVisible = !string.IsNullOrEmpty(Text),
                Text = App.AccountCode == "bts002" ? Text.ToLower() : App.AccountCode == "agh001" ? APPServices.StringToSentenceCase(Text) : Text.ToUpper(),
                TextColor = ContentColor,
                FontFamily = App.AccountCode == "sak003" ? "Futura" : AppConstants.GetFonts().Bold,
                FontSize = App.AccountCode == "vgl001" ? AppConstants.GetLabelFontSizes().Medium + 4 : AppConstants.GetLabelFontSizes().Medium + 2,

                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Column spacing applies only when both text and image are present, so a lone label or
            // image gets no gap beside the empty column. Both columns size to their content and
            // the grid is centred.
            _Grid = new Grid
            {

                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                ColumnSpacing = !string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ImgSource) ? Spacing : 0,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto },
                                                                new ColumnDefinition {Width = GridLength.Auto}}
            };

            // The image goes in column 0 and the label in column 1, so the image sits left of the
            // text.
            _Grid.Children.Add(_Image, 0, 0);
            _Grid.Children.Add(_Label, 1, 0);


            //start: Setup the gestures
            var TapGestureRecognizer = new TapGestureRecognizer();
            // The recognizer is attached to the panel itself, and each tap awaits HandleTouch.
            TapGestureRecognizer.Tapped += async (s, e) =>
            {
                await HandleTouch();

            };
            GestureRecognizers.Add(TapGestureRecognizer);
            //end: Setup the gestures

            Content = _Grid;

            // Setting HeightRequest raises OnPropertyChanged, which derives the corner radius from
            // the height of 24.
            HeightRequest = 24;
        }

        /// <summary>
        /// Does nothing while disabled. With AnimateBeforeAction, the shrink to 0.96 and back, 65
        /// ms each and about 130 ms in all, finishes before Clicked and Command run. Otherwise the
        /// action runs first and the animation follows.
        /// </summary>
        private async Task HandleTouch()
        {
            if (IsEnabled)
            {
                if (AnimateBeforeAction)
                {
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);

                    Clicked?.Invoke(this, new EventArgs());
                    // The command runs with CommandParameter as its parameter.
                    Command?.Execute(CommandParameter);
                }
                else
                {
                    Clicked?.Invoke(this, new EventArgs());
                    Command?.Execute(CommandParameter);
                    await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                    await this.ScaleTo(1, 65, Easing.CubicInOut);
                }
            }

        }

        /// <summary>
        /// Keeps the child views and derived values in step with the bindable properties. It also
        /// runs for changes made inside the constructor, before the child fields exist.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);

            //if correspond la border la hight
            if (propertyName == PancakeView.CornerRadiusProperty.PropertyName || propertyName == HeightRequestProperty.PropertyName)
            {
                // For one account code the radius is half the height plus one; a height of 24
                // gives 13, a pill shape. Every other account gets a fixed 5. Setting CornerRadius
                // re-enters this method with the same value, and reassigning an equal value raises
                // no further change, so the re-entry stops there.
                var corner = App.AccountCode == "leo001" ? (HeightRequest / 2) + 1 : 5;

                CornerRadius = new CornerRadius(corner);

            }
            // Only text longer than one character reaches the label. Shorter text leaves the
            // previous label in place (Counter's one-letter buttons rely on it); null Text is skipped.
            if (propertyName == TextProperty.PropertyName && Text?.Length > 1 && _Label != null && _Grid != null)
            {
                _Label.IsVisible = !string.IsNullOrEmpty(Text);
                // Two account codes get lower case and one gets sentence case; all others get
                // upper case, so "Add to cart" becomes "ADD TO CART".
                _Label.Text = App.AccountCode == "leo001" || App.AccountCode == "bts002" ? Text.ToLower() : App.AccountCode == "agh001" ? APPServices.StringToSentenceCase(Text) : Text.ToUpper();
                _Grid.ColumnSpacing = !string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ImgSource) ? Spacing : 0;
            }
            // ImgSource and ImageSize may be set in either order.
            if (propertyName == ImgSourceProperty.PropertyName && _Image != null)
            {
                // _Grid has no null check of its own here. It is assigned in the constructor right
                // after _Image, so it exists whenever _Image does.
                _Image.Source = ImgSource;
                _Image.IsVisible = !string.IsNullOrEmpty(ImgSource);
                _Grid.ColumnSpacing = !string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(ImgSource) ? Spacing : 0;

            }
            if (propertyName == ContentColorProperty.PropertyName)
            {
                if (_Label != null)
                {
                    _Label.TextColor = ContentColor;
                }
                // Whatever the source, the image switches to tinting with ContentColor, so icons
                // take the same colour as the text.
                if (_Image != null && ImgSource == "basket_alt")
                {
                    _Image.Colour = ContentColor;
                    _Image.ShouldTint = true;

                }
                else if (_Image != null)
                {
                    _Image.Colour = ContentColor;
                    _Image.ShouldTint = true;
                }
            }
            if (propertyName == ImageSizeProperty.PropertyName && _Image != null)
            {
                // The image stays square, with width and height both following ImageSize.
                _Image.HeightRequest = ImageSize;
                _Image.WidthRequest = ImageSize;
            }

            if (propertyName == IsBGButtonProperty.PropertyName)
            {
                // Swaps the theme roles. Background-style buttons get the theme background as fill
                // with button-coloured content, and all others get the reverse. The ContentColor
                // assignment re-enters this method and recolours the label and image.
                if (IsBGButton)
                {
                    BackgroundColor = AppConstants.GetColors().Background;
                    ContentColor = AppConstants.GetColors().Button;
                }
                else
                {
                    BackgroundColor = AppConstants.GetColors().Button;
                    ContentColor = AppConstants.GetColors().Background;
                }


            }
            if (propertyName == ShadowTypeProperty.PropertyName)
            {
                // None keeps a shadow object but makes it transparent. Small and Medium differ in
                // offset, 2,1 against 3,1, and in blur, 2 against 3.
                switch (ShadowType)
                {
                    case PanckakeButtonShadowType.None:
                        Shadow = new DropShadow()
                        {
                            Color = Color.Transparent // no shadow
                        };
                        break;
                    case PanckakeButtonShadowType.Small:
                        Shadow = new DropShadow()
                        {
                            Offset = new Point() { X = 2.0, Y = 1.0 }, // slight offset
                            BlurRadius = 2 // Short shadow blur
                        };
                        break;
                    case PanckakeButtonShadowType.Medium:
                        Shadow = new DropShadow()
                        {
                            Offset = new Point() { X = 3.0, Y = 1.0 }, // slight offset
                            BlurRadius = 3 // Long shadow blur
                        };
                        break;

                    default:
                        break;

                }


            }
            //if disabled state 
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                // Disabling multiplies alpha by 0.6 and enabling divides that factor back out.
                if (IsBGButton)
                {
                    // Only the colour that carries the look changes: the content for
                    // background-style buttons, the fill for all others. Example: alpha 1.0
                    // becomes 0.6 when disabled, and 0.6 × (1/0.6) returns it to 1.0 when
                    // re-enabled. Setting the same IsEnabled value again raises no change, so the
                    // factor is not applied twice in a row.
                    ContentColor = IsEnabled
                                   ? ContentColor.MultiplyAlpha(1 / 0.6)
                                   : ContentColor.MultiplyAlpha(0.6);
                }
                else
                {
                    BackgroundColor = IsEnabled
                                   ? BackgroundColor.MultiplyAlpha(1 / 0.6)
                                   : BackgroundColor.MultiplyAlpha(0.6);
                }
            }


        }

        public bool IsBGButton
        {
            get { return (bool)GetValue(IsBGButtonProperty); }
            set { SetValue(IsBGButtonProperty, value); }
        }

        public PanckakeButtonShadowType ShadowType
        {
            get { return (PanckakeButtonShadowType)GetValue(ShadowTypeProperty); }
            set { SetValue(ShadowTypeProperty, value); }
        }

        public Color ContentColor
        {
            get { return (Color)GetValue(ContentColorProperty); }
            set { SetValue(ContentColorProperty, value); }
        }

        public double TextSize
        {
            get { return (double)GetValue(TextSizeProperty); }
            set { SetValue(TextSizeProperty, value); }
        }

        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        public string ImgSource
        {
            get { return (string)GetValue(ImgSourceProperty); }
            set { SetValue(ImgSourceProperty, value); }
        }

        /// <summary>
        /// Typed as the concrete Command class rather than ICommand, so a bound value must be a
        /// Command instance.
        /// </summary>
        public Command Command
        {
            get { return (Command)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Typed as string, so only text parameters can be bound and passed to Command.
        /// </summary>
        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        public bool AnimateBeforeAction
        {
            get { return (bool)GetValue(AnimateBeforeActionProperty); }
            set { SetValue(AnimateBeforeActionProperty, value); }
        }
    }
}
