/*
 * Label that, whenever its text changes or it receives a size, picks the largest font size from 15
 * upward, in steps of 1, whose unconstrained measured width stays below its parent's inner width.
 * AutoFontSize runs the search and TextWidthForFontSize measures each candidate.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MiriVan.Controls
{
    public class DynamicLabel : Label
    {
        public DynamicLabel ()
        {

        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Setting FontSize inside AutoFontSize raises this for FontSize, not Text, so this
            // check keeps the search from calling itself again.
            if (propertyName == nameof(Text) && !string.IsNullOrEmpty(Text))
            {
                AutoFontSize();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Always call this first!!!
            base.OnSizeAllocated(width, height);

            AutoFontSize();
        }

        public void AutoFontSize()
        {
            // Height is 0 before the first layout pass, so nothing is measured until then.
            if (Height > 0)
            {
                Layout parent;
                // Any parent that is not a Grid is cast to StackLayout, so any other parent type
                // makes the cast throw InvalidCastException.
                if (Parent is Grid)
                {
                    parent = (Grid)this.Parent;
                }
                else
                {
                    parent = (StackLayout)this.Parent;
                }

                // The inner width, compared with the measured text width.
                var availableWidth = parent.Width - parent.Padding.Left - parent.Padding.Right;
                var fontSize = 15.0; // Chosen arbitrarily.
                var finalFontSize = default(double);

                var endLoop = false;
                // Grows FontSize by 1 while the text is narrower than availableWidth, then falls
                // back to the last size that fit. If 19 is the first size that is too wide, the
                // steps are 15 through 19 and the result is 18; if even 15 is too wide, it stays
                // at 15.
                while (!endLoop)
                {
                    if (finalFontSize == 0)
                    {
                        FontSize = fontSize;
                        finalFontSize = fontSize;
                    }

                    var width = TextWidthForFontSize(FontSize);

                    if (width < availableWidth)
                    {
                        finalFontSize = FontSize;
                        FontSize += 1;
                    }
                    else
                    {
                        FontSize = finalFontSize;
                        endLoop = true;
                    }

                    // Caps the search: once a size of 200 fits, the loop ends with FontSize
                    // already stepped to 201.
                    if (finalFontSize >= 200)
                    {
                        endLoop = true;
                    }
                }
            }
        }

        /// <summary>
        /// This sets FontSize as a side effect and returns the measured width for an unbounded
        /// height.
        /// </summary>
        double TextWidthForFontSize(double fontSize)
        {
            FontSize = fontSize;

            return OnMeasure(double.PositiveInfinity, double.PositiveInfinity).Request.Width;
        }
    }
}
