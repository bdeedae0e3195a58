/*
 * Adds a bindable tint colour and an on/off switch to the cached image and turns them into a
 * solid-colour tint transformation. A change to either property calls Tint, but only once Source
 * is set. A colour assigned before the image source therefore has no effect until Colour or
 * ShouldTint changes again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class TintedImage : CachedImage
    {
        /// <summary>
        /// Defaults are red and tinting on, and both bind two-way.
        /// </summary>
        public static readonly BindableProperty ColourProperty = BindableProperty.Create(nameof(Colour), typeof(Color), typeof(TintedImage), Color.Red, BindingMode.TwoWay);
        public static readonly BindableProperty ShouldTintProperty = BindableProperty.Create(nameof(ShouldTint), typeof(bool), typeof(TintedImage), true, BindingMode.TwoWay);

        public TintedImage()
        {

        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ColourProperty.PropertyName && Source != null)
            {
                Tint();
            }
            if (propertyName == ShouldTintProperty.PropertyName && Source != null)
            {
                Tint();
            }
        }

        /// <summary>
        /// Replaces the transformations with a single solid tint when tinting is on and the colour
        /// has any alpha, and clears them when tinting is off. When tinting is on but the colour is
        /// fully transparent, the existing transformations stay as they are.
        /// </summary>
        internal void Tint()
        {
            if (Colour.A > 0 && ShouldTint)
            {

                var hexColour = Colour.ToHex();

                Transformations = new List<ITransformation>
                        {
                            new TintTransformation {HexColor = hexColour, EnableSolidColor = true},
                        };
            }
            else if (!ShouldTint)
            {
                Transformations = new List<ITransformation>();
            }

        }

        public Color Colour
        {
            get { return (Color)GetValue(ColourProperty); }
            set { SetValue(ColourProperty, value); }
        }

        public bool ShouldTint
        {
            get { return (bool)GetValue(ShouldTintProperty); }
            set { SetValue(ShouldTintProperty, value); }
        }

    }
}
