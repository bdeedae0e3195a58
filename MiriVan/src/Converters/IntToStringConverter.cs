/*
 * One-way binding converter that renders a boxed integer as text and returns itself as a XAML
 * markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiriVan.Converters
{
    public class IntToStringConverter : IValueConverter, IMarkupExtension
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a boxed int fails the cast and throws. The number 42 becomes
            // "42".
            return ((int)value).ToString();

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding that writes back to its source through this converter throws here.
            throw new NotImplementedException();
        }

        #endregion

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
