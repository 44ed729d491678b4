/*
 * Value converter that turns a boxed double NaN into positive infinity and passes every other
 * value through. It is used through the shared Instance and converts in one direction only.
 */
using System;
using System.Windows.Data;
using System.Globalization;



namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A Double.NaN converter to convert values format NaN to double.PositiveInfinity.
	/// </summary>
	internal class NanToInfinityConverter : System.Windows.Data.IValueConverter
	{
		#region Constructor

		/// <summary>
		/// Boxing infinity once here lets every NaN conversion return the same object instead of a
		/// new box.
		/// </summary>
		static NanToInfinityConverter( )
		{
			PositiveInfinity = double.PositiveInfinity;
			instance = new NanToInfinityConverter( );
		}

		private NanToInfinityConverter( )
		{
		}

		#endregion // Constructor

		#region Private/Internal Methods

		#region Instance

		internal static System.Windows.Data.IValueConverter Instance
		{
			get
			{
				return instance;
			}
		}

		#endregion

		#endregion // Private/Internal Methods

		#region Private Members

		private static readonly object PositiveInfinity;

		private static readonly NanToInfinityConverter instance;

		#endregion // Private Members

		#region IValueConverter Members

		#region Convert

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// Null and values of other types, such as a float NaN, are returned unchanged.
			if ( value is double && double.IsNaN( (double)value ) )
				return PositiveInfinity;
			else
				return value;
		}

		#endregion // Convert

		#region ConvertBack

		/// <summary>
		/// Binding.DoNothing tells the WPF binding engine to leave the source as it is, so edits
		/// never flow back.
		/// </summary>
		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return Binding.DoNothing;
		}

		#endregion // ConvertBack

		#endregion // IValueConverter Members
	}
}
