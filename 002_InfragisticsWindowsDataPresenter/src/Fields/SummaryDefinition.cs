using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region SummaryDefinition class

	/// <summary>
	/// A summary of a field layout: the calculator applied to the values of one field, where the
	/// result is shown and how it is formatted.
	/// </summary>
	public class SummaryDefinition : PropertyChangeNotifier
	{
		private string _sourceFieldName;
		private SummaryCalculator _calculator;
		private string _stringFormat;
		private SummaryDisplayAreas _displayArea = SummaryDisplayAreas.Bottom | SummaryDisplayAreas.InGroupByRecords;
		private int _calculationVersion;

		/// <summary>
		/// Goes up each time the results of this summary have to be calculated again.
		/// </summary>
		public int CalculationVersion
		{
			get { return _calculationVersion; }
		}

		public SummaryCalculator Calculator
		{
			get { return _calculator; }
			set { _calculator = value; this.OnDefinitionChanged("Calculator"); }
		}

		public SummaryDisplayAreas DisplayArea
		{
			get { return _displayArea; }
			set { _displayArea = value; this.OnDefinitionChanged("DisplayArea"); }
		}

		public string SourceFieldName
		{
			get { return _sourceFieldName; }
			set { _sourceFieldName = value; this.OnDefinitionChanged("SourceFieldName"); }
		}

		/// <summary>
		/// The format of the value, as in "{0:C}"; when null, the source field's summary string
		/// format for the calculator applies.
		/// </summary>
		public string StringFormat
		{
			get { return _stringFormat; }
			set { _stringFormat = value; this.OnDefinitionChanged("StringFormat"); }
		}

		internal void BumpCalculationVersion()
		{
			_calculationVersion++;
			this.RaisePropertyChangedEvent("CalculationVersion");
		}

		private void OnDefinitionChanged(string propertyName)
		{
			this.RaisePropertyChangedEvent(propertyName);
			this.BumpCalculationVersion();
		}
	}

	#endregion // SummaryDefinition class

	#region SummaryCalculator class

	/// <summary>
	/// Calculates a summary value from the values of a field; Name keys the field's summary
	/// string formats.
	/// </summary>
	public abstract class SummaryCalculator
	{
		public static readonly SummaryCalculator Average = new BuiltInCalculator("Average");
		public static readonly SummaryCalculator Count = new BuiltInCalculator("Count");
		public static readonly SummaryCalculator Maximum = new BuiltInCalculator("Maximum");
		public static readonly SummaryCalculator Minimum = new BuiltInCalculator("Minimum");
		public static readonly SummaryCalculator Sum = new BuiltInCalculator("Sum");

		/// <summary>
		/// The calculators a user picks from (in the summary selection control) and that saved
		/// customizations name.
		/// </summary>
		internal static readonly SummaryCalculator[] RegisteredCalculators = { Average, Count, Maximum, Minimum, Sum };

		public abstract string Name { get; }

		/// <summary>
		/// Returns the summary of the values; null and DBNull values are left out.
		/// </summary>
		public abstract object Calculate(IList<object> values);

		private class BuiltInCalculator : SummaryCalculator
		{
			private string _name;

			internal BuiltInCalculator(string name)
			{
				_name = name;
			}

			public override string Name
			{
				get { return _name; }
			}

			public override object Calculate(IList<object> values)
			{
				switch (_name)
				{
					case "Count":
						return values.Count;
					case "Minimum":
					case "Maximum":
						object result = null;
						foreach (object value in values)
						{
							int compare = null == result ? 0 : Comparer.Default.Compare(value, result);
							if (null == result || ("Minimum" == _name ? compare < 0 : compare > 0))
								result = value;
						}
						return result;
					default:
						decimal sum = 0;
						foreach (object value in values)
							sum += Convert.ToDecimal(value);
						if ("Sum" == _name)
							return sum;
						return values.Count > 0 ? (object)(sum / values.Count) : null;
				}
			}
		}
	}

	#endregion // SummaryCalculator class

	#region SummaryDefinitionCollection class

	/// <summary>
	/// The summaries of a field layout.
	/// </summary>
	public class SummaryDefinitionCollection : ObservableCollection<SummaryDefinition>
	{
		private FieldLayout _owner;
		private int _summariesVersion;

		internal SummaryDefinitionCollection(FieldLayout owner)
		{
			_owner = owner;
		}

		internal FieldLayout Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Goes up each time the set of summaries or the way they are shown changes.
		/// </summary>
		internal int SummariesVersion
		{
			get { return _summariesVersion; }
		}

		/// <summary>
		/// The data changed: every summary is to be calculated again.
		/// </summary>
		internal void BumpDataVersion()
		{
			foreach (SummaryDefinition definition in this)
				definition.BumpCalculationVersion();
		}

		internal void BumpSummariesVersion()
		{
			_summariesVersion++;
			this.OnPropertyChanged(new PropertyChangedEventArgs("SummariesVersion"));
		}

		/// <summary>
		/// Summaries calculated over a sorted list are calculated again after a sort.
		/// </summary>
		internal void RefreshSummariesAffectedBySort()
		{
			if (CalculationScope.FullUnsortedList != _owner.CalculationScopeResolved)
				this.BumpDataVersion();
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnCollectionChanged(e);

			this.BumpSummariesVersion();
		}
	}

	#endregion // SummaryDefinitionCollection class
}
