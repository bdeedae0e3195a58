/*
 * Builds a rounded, shadowed card that exposes a bindable Text property. The constructor sets a
 * corner radius, a drop shadow and fill-and-expand layout options. It then creates a two-row
 * auto-height grid, a word-wrapping label and a white stack layout as local variables.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Controls
{
    public class ExpendableLabel : PancakeView
    {
        /// <summary>
        /// Defaults to an empty string and binds two-way. The inner label picks up later changes
        /// through its binding, not through a property-changed override.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ExpendableLabel), string.Empty, BindingMode.TwoWay);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ExpendableLabel()
        {
            #region UI
            CornerRadius = new CornerRadius(10, 10, 10, 10);

            // The shadow is light, with blur 2, offset 3 to the right and 1 down.
            Shadow = new DropShadow()
            {
                BlurRadius = 2,
                Offset = new Point()
                {
                    X = 3.0,
                    Y = 1.0
                }

            };

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;

            // Both rows size to their content and have no gap between them.
            Grid grid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                  {
                    new RowDefinition{Height = GridLength.Auto},
                    new RowDefinition{Height = GridLength.Auto}
                   }
            };

            // The label's text follows Text through a binding, so values set later by XAML or bindings are shown.
            var upperLabel = new Label { LineBreakMode = LineBreakMode.WordWrap, Margin = new Thickness(5) };
            upperLabel.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            var mainLayout = new StackLayout
            {
                BackgroundColor = Color.White,



            };

            #endregion UI



        }

    }
}
