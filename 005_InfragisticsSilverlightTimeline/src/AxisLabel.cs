using System;




using System.Windows;

using System.Windows.Controls;

using System.Windows.Resources;

using System.Windows.Data;



namespace Infragistics.Silverlight.Timeline

{
	/// <summary>

	/// Control used to display titles.

	/// </summary>

	public class AxisLabel : Control

	{

		#region Constants 



		/// <summary>
		/// Defaults for each unit are used only while StringFormat is null; a non-null StringFormat
		/// overrides all of them.
		/// </summary>
		private const string DefaultYearsUnitStringFormat = "{0:yyyy}";

		private const string DefaultMonthsUnitStringFormat = "{0:d}";

		private const string DefaultWeeksUnitStringFormat = "{0:d}";

		private const string DefaultDaysUnitStringFormat = "{0:d}";

		private const string DefaultHoursUnitStringFormat = "{0:t}";

		private const string DefaultMinutesUnitStringFormat = "{0:t}";

		private const string DefaultSecondsUnitStringFormat = "{0:T}";

		/// <summary>
		/// Milliseconds drop the date and hour so that neighbouring labels, which differ only in
		/// the fraction, stay short and distinct.
		/// </summary>
		private const string DefaultMillisecondsUnitStringFormat = "{0:mm:ss.fff}";



		#endregion Constants



		#region Dependency properties



		/// <summary>

		/// Identified the FormattedText dependency property.

		/// </summary>

		public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.Register( "FormattedText", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( null ) );



		/// <summary>

		/// Identifies the StringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register( "StringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( null, new PropertyChangedCallback( OnStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the YearsUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty YearsUnitStringFormatProperty = DependencyProperty.Register( "YearsUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultYearsUnitStringFormat, new PropertyChangedCallback( OnYearsUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the MonthsUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty MonthsUnitStringFormatProperty = DependencyProperty.Register( "MonthsUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultMonthsUnitStringFormat, new PropertyChangedCallback( OnMonthsUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the WeeksUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty WeeksUnitStringFormatProperty = DependencyProperty.Register( "WeeksUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultWeeksUnitStringFormat, new PropertyChangedCallback( OnWeeksUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the DaysUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty DaysUnitStringFormatProperty = DependencyProperty.Register( "DaysUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultDaysUnitStringFormat, new PropertyChangedCallback( OnDaysUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the HoursUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty HoursUnitStringFormatProperty = DependencyProperty.Register( "HoursUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultHoursUnitStringFormat, new PropertyChangedCallback( OnHoursUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the MinutesUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty MinutesUnitStringFormatProperty = DependencyProperty.Register( "MinutesUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultMinutesUnitStringFormat, new PropertyChangedCallback( OnMinutesUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the SecondsUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty SecondsUnitStringFormatProperty = DependencyProperty.Register( "SecondsUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultSecondsUnitStringFormat, new PropertyChangedCallback( OnSecondsUnitStringFormatPropertyChanged ) ) );



		/// <summary>

		/// Identifies the MillisecondsUnitStringFormat dependency property.

		/// </summary>

		public static readonly DependencyProperty MillisecondsUnitStringFormatProperty = DependencyProperty.Register( "MillisecondsUnitStringFormat", typeof( string ), typeof( AxisLabel ), new PropertyMetadata( DefaultMillisecondsUnitStringFormat, new PropertyChangedCallback( OnMillisecondsUnitStringFormatPropertyChanged ) ) );



		#endregion Dependency properties



		#region Member variables



		/// <summary>
		/// Stays at the enum's default value until SetFormatting sees a DateTimeAxis; a numeric
		/// axis never changes it.
		/// </summary>
		private DateTimeUnitType _dateTimeUnitType;
		private DataType _dataType;



		#endregion Member variables



		#region Constructor



		/// <summary>

		/// Creates a new AxisLabel.

		/// </summary>

		public AxisLabel()

		{

			// Selects the AxisLabel template; FormattedText is what that template is expected to
			// show.
			this.DefaultStyleKey = typeof( AxisLabel );

		}



		#endregion Constructor



		#region Properties



		/// <summary>

		/// Gets or sets the text to display.

		/// </summary>

		public string FormattedText

		{

			get

			{

				return GetValue( FormattedTextProperty ) as string;

			}

			// Only this class and subclasses write it, because UpdateFormattedText replaces it
			// with a binding whenever formatting inputs change.
			protected set

			{

				SetValue( FormattedTextProperty, value );

			}

		}



		/// <summary>

		/// Gets or sets the string format to apply to all dates.

		/// </summary>

		public string StringFormat

		{

			get

			{

				return GetValue( StringFormatProperty ) as string;

			}

			set

			{

				SetValue( StringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if StringFormat changes.

		/// </summary>

		private static void OnStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			// The property is registered on AxisLabel, so the callback only ever receives an
			// AxisLabel and the cast cannot fail.
			AxisLabel p = ( AxisLabel )d;

			string newValue = ( string )e.NewValue;

			p.OnStringFormatPropertyChanged( newValue );

		}



		/// <summary>

		/// Called on the object if the StringFormat changes.

		/// </summary>

		protected virtual void OnStringFormatPropertyChanged( string newValue )

		{

			// Rebuilds the binding rather than formatting once, so the text keeps following later
			// changes to the source.
			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for years.

		/// </summary>

		public string YearsUnitStringFormat

		{

			get

			{

				return GetValue( YearsUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( YearsUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if YearsUnitStringFormat changes.

		/// </summary>

		private static void OnYearsUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnYearsUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the YearsUnitStringFormat changes.

		/// </summary>

		protected virtual void OnYearsUnitStringFormatPropertyChanged()

		{

			// Each unit format change rebuilds the binding even when another unit is active; the
			// result is the same binding with an unchanged format.
			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for months.

		/// </summary>

		public string MonthsUnitStringFormat

		{

			get

			{

				return GetValue( MonthsUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( MonthsUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if MonthsUnitStringFormat changes.

		/// </summary>

		private static void OnMonthsUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnMonthsUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the MonthsUnitStringFormat changes.

		/// </summary>

		protected virtual void OnMonthsUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for weeks.

		/// </summary>

		public string WeeksUnitStringFormat

		{

			get

			{

				return GetValue( WeeksUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( WeeksUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if WeeksUnitStringFormat changes.

		/// </summary>

		private static void OnWeeksUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnWeeksUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the WeeksUnitStringFormat changes.

		/// </summary>

		protected virtual void OnWeeksUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for days.

		/// </summary>

		public string DaysUnitStringFormat

		{

			get

			{

				return GetValue( DaysUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( DaysUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if DaysUnitStringFormat changes.

		/// </summary>

		private static void OnDaysUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnDaysUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the DaysUnitStringFormat changes.

		/// </summary>

		protected virtual void OnDaysUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for hours.

		/// </summary>

		public string HoursUnitStringFormat

		{

			get

			{

				return GetValue( HoursUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( HoursUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if HoursUnitStringFormat changes.

		/// </summary>

		private static void OnHoursUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnHoursUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the HoursUnitStringFormat changes.

		/// </summary>

		protected virtual void OnHoursUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for minutes.

		/// </summary>

		public string MinutesUnitStringFormat

		{

			get

			{

				return GetValue( MinutesUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( MinutesUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if MinutesUnitStringFormat changes.

		/// </summary>

		private static void OnMinutesUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnMinutesUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the MinutesUnitStringFormat changes.

		/// </summary>

		protected virtual void OnMinutesUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for seconds.

		/// </summary>

		public string SecondsUnitStringFormat

		{

			get

			{

				return GetValue( SecondsUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( SecondsUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if SecondsUnitStringFormat changes.

		/// </summary>

		private static void OnSecondsUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnSecondsUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the SecondsUnitStringFormat changes.

		/// </summary>

		protected virtual void OnSecondsUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Gets or sets the string format piece to use for milliseconds.

		/// </summary>

		public string MillisecondsUnitStringFormat

		{

			get

			{

				return GetValue( MillisecondsUnitStringFormatProperty ) as string;

			}

			set

			{

				SetValue( MillisecondsUnitStringFormatProperty, value );

			}

		}



		/// <summary>

		/// This event handler gets called if MillisecondsUnitStringFormat changes.

		/// </summary>

		private static void OnMillisecondsUnitStringFormatPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )

		{

			AxisLabel p = ( AxisLabel )d;

			p.OnMillisecondsUnitStringFormatPropertyChanged();

		}



		/// <summary>

		/// Called on the object if the MillisecondsUnitStringFormat changes.

		/// </summary>

		protected virtual void OnMillisecondsUnitStringFormatPropertyChanged()

		{

			UpdateFormattedText();

		}



		/// <summary>

		/// Contains the unit type for a title so that the title can apply the appropriate

		/// format to the dates.

		/// </summary>

		private DateTimeUnitType DateTimeUnitType

		{

			get

			{

				return _dateTimeUnitType;

			}

			set

			{

				_dateTimeUnitType = value;

			}

		}



		/// <summary>

		/// Gets the type of data the title is representing.

		/// </summary>

		private DataType DataType

		{

			get

			{

				return _dataType;

			}

			set

			{

				_dataType = value;

			}

		}



		#endregion Properties

		#region Methods



		/// <summary>

		/// Sets the formatting properties based on the axis.

		/// </summary>

		/// <param name="axis"></param>

		internal void SetFormatting( Axis axis )

		{

			// Only a DateTimeAxis has a unit type; for other axes the previous unit type is left
			// in place.
			if ( axis is DateTimeAxis )

				DateTimeUnitType = ( ( DateTimeAxis )axis ).ActualUnitType;



			// DataType must be set before UpdateFormattedText, since the switch there reads it to
			// pick date or numeric formatting.
			DataType = axis.DataType;

			UpdateFormattedText();

		}



		/// <summary>

		/// Updates the text displayed in the title.

		/// </summary>

		protected virtual void UpdateFormattedText()

		{

			// The DataContext is the value being labelled; passing it as the binding source means
			// the label reformats when the value is replaced.
			UpdateFormattedText( FormattedTextProperty, this.DataContext );

		}



		/// <summary>
		/// Subclasses can target another property and source; a DataType other than DateTime or
		/// Numeric leaves the property untouched.
		/// </summary>
		protected void UpdateFormattedText( DependencyProperty property, object source )

		{

			switch ( DataType )

			{

				case DataType.DateTime:

					SetDateTimeStringFormatting( property, source );

					break;

				case DataType.Numeric:

					SetNumericTimeStringFormatting( property, source );

					break;

			}

		}



		private void SetDateTimeStringFormatting( DependencyProperty p, object source )

		{

			// A null StringFormat means the unit decides the format; any non-null value, even
			// empty, takes precedence over every unit format.
			if ( StringFormat == null )

			{

				// An unknown unit type matches no case, so the old binding, if any, stays on the
				// property.
				switch ( this.DateTimeUnitType )

				{

					case DateTimeUnitType.Years:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = YearsUnitStringFormat } );

						break;

					case DateTimeUnitType.Months:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = MonthsUnitStringFormat } );

						break;

					case DateTimeUnitType.Weeks:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = WeeksUnitStringFormat } );

						break;

					case DateTimeUnitType.Days:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = DaysUnitStringFormat } );

						break;

					case DateTimeUnitType.Hours:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = HoursUnitStringFormat } );

						break;

					case DateTimeUnitType.Minutes:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = MinutesUnitStringFormat } );

						break;

					case DateTimeUnitType.Seconds:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = SecondsUnitStringFormat } );

						break;

					case DateTimeUnitType.Milliseconds:

						SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = MillisecondsUnitStringFormat } );

						break;

				}

			}

			else

			{

				SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = StringFormat } );

			}

		}



		private void SetNumericTimeStringFormatting( DependencyProperty p, object source )

		{

			// Numeric data has no unit formats; a null StringFormat is passed to the converter as
			// is.
			SetBinding( p, new Binding() { Converter = new StringFormatConverter(), Source = source, ConverterParameter = StringFormat } );

		}



		#endregion Methods

	}

}
