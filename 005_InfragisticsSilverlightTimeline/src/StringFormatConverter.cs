using System;
using System.Globalization;
using System.Windows.Data;

namespace Infragistics.Silverlight.Timeline
{
    /// <summary>
    /// Formats a value for display with the composite format given as the converter parameter,
    /// such as "{0:yyyy}"; with no format the value's own text is used.
    /// </summary>
    public class StringFormatConverter : IValueConverter
    {
        /// <summary>
        /// Formats the value in the binding's culture.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string format = parameter as string;
            if (format == null)
                return System.Convert.ToString(value, culture);
            return string.Format(culture, format, value);
        }

        /// <summary>
        /// Formatted text cannot be read back into a value: labels bind one way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("StringFormatConverter formats one way only.");
        }
    }
}
