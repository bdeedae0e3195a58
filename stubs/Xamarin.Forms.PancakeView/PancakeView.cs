// Stand-in for Xamarin.Forms.PancakeView (not served here): a ContentView with rounded corners, a border,
// a drop shadow and a background gradient. The values are kept as bindable properties for the renderer
// (the phone's text screen) to read.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null);
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null);
        public static readonly BindableProperty BackgroundGradientStartPointProperty = BindableProperty.Create(nameof(BackgroundGradientStartPoint), typeof(Point), typeof(PancakeView), new Point(0, 0));
        public static readonly BindableProperty BackgroundGradientEndPointProperty = BindableProperty.Create(nameof(BackgroundGradientEndPoint), typeof(Point), typeof(PancakeView), new Point(1, 0));
        public static readonly BindableProperty BackgroundGradientStopsProperty = BindableProperty.Create(nameof(BackgroundGradientStops), typeof(GradientStopCollection), typeof(PancakeView), null, defaultValueCreator: b => new GradientStopCollection());

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Border Border
        {
            get { return (Border)GetValue(BorderProperty); }
            set { SetValue(BorderProperty, value); }
        }

        public DropShadow Shadow
        {
            get { return (DropShadow)GetValue(ShadowProperty); }
            set { SetValue(ShadowProperty, value); }
        }

        public Point BackgroundGradientStartPoint
        {
            get { return (Point)GetValue(BackgroundGradientStartPointProperty); }
            set { SetValue(BackgroundGradientStartPointProperty, value); }
        }

        public Point BackgroundGradientEndPoint
        {
            get { return (Point)GetValue(BackgroundGradientEndPointProperty); }
            set { SetValue(BackgroundGradientEndPointProperty, value); }
        }

        public GradientStopCollection BackgroundGradientStops
        {
            get { return (GradientStopCollection)GetValue(BackgroundGradientStopsProperty); }
            set { SetValue(BackgroundGradientStopsProperty, value); }
        }
    }

    public enum BorderDrawingStyle
    {
        Inside,
        Outside,
        Centered,
        Default = Inside
    }

    public class Border
    {
        public Color Color { get; set; } = Color.Default;
        public double Thickness { get; set; }
        public BorderDrawingStyle DrawingStyle { get; set; } = BorderDrawingStyle.Default;
    }

    public class DropShadow
    {
        public Color Color { get; set; } = Color.Black;
        public Point Offset { get; set; } = new Point(0, 0);
        public float BlurRadius { get; set; } = 10;
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public float Offset { get; set; }
    }

    public class GradientStopCollection : ObservableCollection<GradientStop>
    {
    }
}
