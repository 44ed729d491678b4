/*
 * One-way binding converter that formats an IFormattable value with the binding's culture and uses
 * the converter parameter as the format string; for example, 3.5 with parameter "F2" under the
 * invariant culture gives "3.50".
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace Infragistics.Windows.Controls
{
	public sealed class FormattableToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			IFormattable formattable = value as IFormattable;
			if (formattable == null)
			{
				return DependencyProperty.UnsetValue;
			}
			// A null parameter passes through as a null format, which gives the value's general
			// format; any non-string parameter yields UnsetValue.
			if (!(parameter is string) && parameter != null)
			{
				return DependencyProperty.UnsetValue;
			}
			string format = (string)parameter;
			return formattable.ToString(format, culture);
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
