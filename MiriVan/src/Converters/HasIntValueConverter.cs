/*
 * Binding converter that reports whether an integer is negative, and also serves as its own XAML
 * markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Converters
{
    public class HasIntValueConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes directly to int, so a value that is not a boxed int throws. For example, -1
            // gives true and 0 gives false.
            return (int)value < 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
