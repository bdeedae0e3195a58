/*
 * Extends the cached image with a bindable circular crop and an optional solid tint. The
 * transformation list is built once in the constructor from the default property values. It is
 * rebuilt whenever one of the four bindable properties declared here changes, so the crop and tint
 * track the current IsCircle and OverlayColor. Each rebuild replaces the whole list rather than
 * editing it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Xamarin.Forms;


namespace MiriVan.Controls
{
    public class CircleImage : CachedImage
    {
        /// <summary>
        /// All four properties bind two-way. Their defaults are no background flag, a transparent
        /// background, circular crop on, and a transparent overlay, which means no tint.
        /// </summary>
        public static readonly BindableProperty HasBGColorProperty = BindableProperty.Create(nameof(HasBGColor), typeof(bool), typeof(CircleImage), false, BindingMode.TwoWay);
        public static readonly BindableProperty BGColorProperty = BindableProperty.Create(nameof(BGColor), typeof(Color), typeof(CircleImage), Color.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty IsCircleProperty = BindableProperty.Create(nameof(IsCircle), typeof(bool), typeof(CircleImage), true, BindingMode.TwoWay);
        public static readonly BindableProperty OverlayColorProperty = BindableProperty.Create(nameof(OverlayColor), typeof(Color), typeof(CircleImage), Color.Transparent, BindingMode.TwoWay);


        public CircleImage()
        {

            TransformThis();
        }

        /// <summary>
        /// Starts from a circle crop with no border when IsCircle is true, or an empty list
        /// otherwise, then appends a solid tint when OverlayColor is set. Example: IsCircle false
        /// with a red OverlayColor gives a list holding only the red tint.
        /// </summary>
        private void TransformThis()
        {
            if (IsCircle)
            {
                Transformations = new List<ITransformation>
                        {
                            new CircleTransformation
                            {
                                BorderSize = 0
                            }
                        };
            }
            else
            {
                Transformations = new List<ITransformation>();
            }

            // Only the exact Color.Transparent value skips the tint; any other colour adds one.
            if (OverlayColor != Color.Transparent)
            {
                Transformations.Add
                   (new TintTransformation { HexColor = OverlayColor.ToHex(), EnableSolidColor = true });
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A change to any of these four properties triggers a full rebuild. Changes to other
            // properties leave the transformations alone.
            if (propertyName == IsCircleProperty.PropertyName
                || propertyName == OverlayColorProperty.PropertyName
                || propertyName == HasBGColorProperty.PropertyName
                || propertyName == BGColorProperty.PropertyName)
            {
                TransformThis();
            }

        }

        public bool HasBGColor
        {
            get { return (bool)GetValue(HasBGColorProperty); }
            set { SetValue(HasBGColorProperty, value); }
        }

        public Color BGColor
        {
            get { return (Color)GetValue(BGColorProperty); }
            set { SetValue(BGColorProperty, value); }
        }

        public bool IsCircle
        {
            get { return (bool)GetValue(IsCircleProperty); }
            set { SetValue(IsCircleProperty, value); }
        }

        public Color OverlayColor
        {
            get { return (Color)GetValue(OverlayColorProperty); }
            set { SetValue(OverlayColorProperty, value); }
        }
    }
}
