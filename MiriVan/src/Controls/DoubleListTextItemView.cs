/*
 * A tappable text row for a list column: a centred title over an optional thin underline,
 * collapsed to zero height until a host scales it up. A tap plays a short shrink-and-restore
 * pulse, then raises Clicked with the title and runs the item's own callback.
 */
using System;
using static MiriVan.Services.Constants;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static Xamarin.Forms.PancakeView.PancakeView;

namespace MiriVan.Controls
{
    public class DoubleListTextItemView : PancakeView
    {
        public EventHandler<string> Clicked;
        public DoubleListTextItemView(DoubleListItemViewModel item, bool isUnderlined, double size)
        {
            VerticalOptions = LayoutOptions.StartAndExpand;
            WidthRequest = size;
            CornerRadius = 0;
            // AnchorY 0 with ScaleY 0 makes the row grow downward from its top edge when ScaleY is
            // later set or animated to 1; until then it renders flat.
            AnchorY = 0;
            ScaleY = 0;
            Padding = 0;
            BackgroundColor = Color.Transparent;

            Content = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new Label
                    {
                        // Title must be non-null, because Trim is called on it directly.
                        Text = item.Title.Trim(),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = AppConstants.GetColors().TextOnBackground,
                        Margin = new Thickness(0, 15),
                    },
                    new BoxView()
                    {
						BackgroundColor = AppConstants.GetColors().TextOnBackground.MultiplyAlpha(0.5),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 1,
                        IsVisible = isUnderlined,
                    }
                }
            };

            TapGestureRecognizer clickGest = new TapGestureRecognizer();

            clickGest.Tapped += async (s, e) =>
            {
            	await this.ScaleTo(0.96, 65, Easing.CubicInOut);
                await this.ScaleTo(1, 65, Easing.CubicInOut);
                // The sender is null and the argument is the untrimmed title; both callbacks run
                // only after the two 65 ms scale steps have finished.
                Clicked?.Invoke(null, item.Title);

                item.ItemClicked?.Invoke();
            };

            GestureRecognizers.Add(clickGest);
        }

    }
}
