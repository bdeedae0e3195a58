/*
 * Keeps a centred heading label in step with the bindable Text and IsJALMETRAMainPageTitle values.
 * The constructor builds the label once and keeps a reference to it in Label. Later changes arrive
 * through OnPropertyChanged, which queues the visibility, text and font-size updates onto the main
 * thread.
 */
using System.Runtime.CompilerServices;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    /// <summary>
    /// Heading bar hidden while Text is empty; its background, casing and font size depend on the
    /// account and IsJALMETRAMainPageTitle.
    /// </summary>
    public class PageTitle : PancakeView
    {
        public static readonly BindableProperty IsJALMETRAMainPageTitleProperty =
            BindableProperty.Create(nameof(IsJALMETRAMainPageTitle), typeof(bool), typeof(PageTitle), false, BindingMode.OneWay);

        public bool IsJALMETRAMainPageTitle
        {
            get => (bool)GetValue(IsJALMETRAMainPageTitleProperty);
            set => SetValue(IsJALMETRAMainPageTitleProperty, value);
        }
        /// <summary>
        /// TwoWay by default. Its default of an empty string keeps the bar hidden until a value is
        /// set.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PageTitle), "", BindingMode.TwoWay);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private Label Label;

        public PageTitle()
        {
            // App.AccountCode is read only once here, so the background does not follow a later
            // change of account code.
            BackgroundColor = App.AccountCode == "gam002" ? AppConstants.GetColors().Primary : AppConstants.GetColors().Title;
            Padding = new Thickness(5);
            // Text still holds its default here, so the bar starts hidden and the label empty;
            // real values are applied later in OnPropertyChanged.
            IsVisible = !string.IsNullOrEmpty(Text);
            Margin = new Thickness(0, -1, 0, 0);
            CornerRadius = 0;

            Content = new Label
            {
                Text = Text,
                TextColor = AppConstants.GetColors().TextOnPrimary,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = AppConstants.GetFonts().Bold,
                FontSize = AppConstants.GetLabelFontSizes().Medium
            };

            Label = Content as Label;
        }

        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Updates are queued with BeginInvokeOnMainThread, so they apply after the setter
            // returns. Text is upper-cased for account codes starting with hob or equal to sak003.
            // The ?. keeps a null Text from throwing; the label then shows nothing and the bar
            // hides.
            if (propertyName == TextProperty.PropertyName)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsVisible = !string.IsNullOrEmpty(Text);
                    Label.Text = App.AccountCode.StartsWith("hob") || App.AccountCode == "sak003" ? Text?.ToUpper() : Text;
                    Label.TextColor = AppConstants.GetColors().TextOnPrimary;
                });
            }
            if (propertyName == IsJALMETRAMainPageTitleProperty.PropertyName)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Switches between the Large and Medium sizes from AppConstants; false
                    // restores the same Medium size the constructor set.
                    Label.FontSize = IsJALMETRAMainPageTitle ? AppConstants.GetLabelFontSizes().Large : AppConstants.GetLabelFontSizes().Medium;
                });
            }
        }
    }
}
