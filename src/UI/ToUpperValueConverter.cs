/*
 * One-way WPF converter that shows a string in upper case using the current culture; null, empty
 * or non-string values become an empty string.
 */
using System.Globalization;
using System.Windows.Data;

namespace eIDSigner.UI
{
    public class ToUpperValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue && !string.IsNullOrEmpty(stringValue))
            {
                return stringValue.ToUpper();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
