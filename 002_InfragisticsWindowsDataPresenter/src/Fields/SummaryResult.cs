using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Helpers;

namespace Infragistics.Windows.DataPresenter
{
	#region SummaryResult class

	/// <summary>
	/// The value of one summary over the records of one record collection. It is calculated when
	/// read, and again after its definition's calculation version goes up.
	/// </summary>
	public class SummaryResult : PropertyChangeNotifier, IWeakEventListener
	{
		private SummaryResultCollection _parent;
		private SummaryDefinition _definition;
		private int _calculatedVersion = -1;
		private bool _isCalculated;
		private object _value;

		internal SummaryResult(SummaryResultCollection parent, SummaryDefinition definition)
		{
			_parent = parent;
			_definition = definition;

			// a group-by record shows its results in its caption, which no presenter of results
			// asks again: they are calculated again as soon as their definition says so
			if (parent.Records.ParentRecord is GroupByRecord)
				PropertyChangedEventManager.AddListener(definition, this, "CalculationVersion");
		}

		public SummaryDefinition SummaryDefinition
		{
			get { return _definition; }
		}

		/// <summary>
		/// The field whose values are summarized, or null when the layout has none of that name.
		/// </summary>
		public Field SourceField
		{
			get
			{
				FieldLayout fl = _parent.Records.FieldLayout;
				int index = null != fl ? fl.Fields.IndexOf(_definition.SourceFieldName) : -1;

				return index < 0 ? null : fl.Fields[index];
			}
		}

		public object Value
		{
			get
			{
				this.EnsureCalculated();
				return _value;
			}
		}

		/// <summary>
		/// The calculator's name and the formatted value, as in "Sum = 42.00".
		/// </summary>
		public string DisplayText
		{
			get
			{
				object value = this.Value;
				SummaryCalculator calculator = _definition.Calculator;

				if (null == calculator)
					return null;

				string format = _definition.StringFormat;

				if (null == format)
				{
					Field field = this.SourceField;
					string fieldFormat = null != field ? field.GetSummaryStringFormat(calculator.Name) : null;

					format = null != fieldFormat ? "{0:" + fieldFormat + "}" : "{0}";
				}

				return calculator.Name + " = " + string.Format(CultureInfo.CurrentCulture, format, value);
			}
		}

		internal void EnsureCalculated()
		{
			if (_calculatedVersion == _definition.CalculationVersion)
				return;

			_calculatedVersion = _definition.CalculationVersion;

			bool wasCalculated = _isCalculated;
			_isCalculated = true;

			Field field = this.SourceField;
			SummaryCalculator calculator = _definition.Calculator;
			object newValue = null;

			if (null != field && null != calculator)
			{
				List<object> values = new List<object>();
				bool visibleOnly = CalculationScope.FilteredSortedList == field.Owner.CalculationScopeResolved;

				AddValues(_parent.Records, field, visibleOnly, values);
				newValue = calculator.Calculate(values);
			}

			if (object.Equals(newValue, _value))
				return;

			_value = newValue;

			this.RaisePropertyChangedEvent("Value");
			this.RaisePropertyChangedEvent("DisplayText");

			DataPresenterBase dp = null != field ? field.Owner.DataPresenter : null;

			if (null != dp)
				dp.RaiseSummaryResultChanged(new SummaryResultChangedEventArgs(this));

			// the caption of the group-by record over these records shows the value too (a first
			// value changes no caption: a caption is built with it)
			GroupByRecord groupBy = _parent.Records.ParentRecord as GroupByRecord;

			if (null != groupBy && wasCalculated)
				groupBy.DirtyDescriptionWithSummaries();
		}

		/// <summary>
		/// Calculates the value again even though the data did not change.
		/// </summary>
		internal void Refresh()
		{
			_calculatedVersion = -1;
			this.EnsureCalculated();
		}

		bool IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			this.EnsureCalculated();
			return true;
		}

		private static void AddValues(IEnumerable records, Field field, bool visibleOnly, List<object> values)
		{
			foreach (Record record in records)
			{
				if (visibleOnly && Visibility.Collapsed == record.VisibilityResolved)
					continue;

				DataRecord dataRecord = record as DataRecord;

				if (null != dataRecord)
				{
					if (dataRecord.IsAddRecord || dataRecord.FieldLayout != field.Owner)
						continue;

					object value = dataRecord.GetCellValue(field, true);

					if (null != value && System.DBNull.Value != value)
						values.Add(value);
				}
				else if (record is GroupByRecord)
				{
					AddValues(((GroupByRecord)record).ChildRecords, field, visibleOnly, values);
				}
			}
		}
	}

	#endregion // SummaryResult class

	#region SummaryResultCollection class

	/// <summary>
	/// The results of a field layout's summaries over one record collection; rebuilt when the
	/// layout's summaries change.
	/// </summary>
	public class SummaryResultCollection : IEnumerable<SummaryResult>, INotifyCollectionChanged, IWeakEventListener
	{
		private RecordCollectionBase _records;
		private SummaryDefinitionCollection _definitions;
		private List<SummaryResult> _results = new List<SummaryResult>();

		internal SummaryResultCollection(RecordCollectionBase records)
		{
			_records = records;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count
		{
			get
			{
				this.Verify();
				return _results.Count;
			}
		}

		internal RecordCollectionBase Records
		{
			get { return _records; }
		}

		public IEnumerator<SummaryResult> GetEnumerator()
		{
			this.Verify();
			return _results.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Results calculated over a sorted list are calculated again after a sort.
		/// </summary>
		internal void RefreshSummariesAffectedBySort()
		{
			this.Verify();

			if (null == _definitions || CalculationScope.FullUnsortedList == _definitions.Owner.CalculationScopeResolved)
				return;

			foreach (SummaryResult result in _results)
				result.Refresh();
		}

		bool IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			this.Rebuild();

			// the caption of the group-by record over these records lists the summaries too
			GroupByRecord groupBy = _records.ParentRecord as GroupByRecord;

			if (null != groupBy)
				groupBy.DirtyDescriptionWithSummaries();

			return true;
		}

		/// <summary>
		/// Once the records have a field layout, builds the results and follows the layout's
		/// summaries (through a weak listener, so they do not keep these records alive).
		/// </summary>
		private void Verify()
		{
			if (null != _definitions || null == _records.FieldLayout)
				return;

			_definitions = _records.FieldLayout.SummaryDefinitions;
			PropertyChangedEventManager.AddListener(_definitions, this, "SummariesVersion");

			this.Rebuild();
		}

		private void Rebuild()
		{
			_results.Clear();

			foreach (SummaryDefinition definition in _definitions)
				_results.Add(new SummaryResult(this, definition));

			if (null != this.CollectionChanged)
				this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}

	#endregion // SummaryResultCollection class

	#region SummaryDisplayAreaContext class

	/// <summary>
	/// Picks the summary results meant for one display area.
	/// </summary>
	internal class SummaryDisplayAreaContext
	{
		internal static readonly SummaryDisplayAreaContext InGroupByRecordsSummariesContext = new SummaryDisplayAreaContext(SummaryDisplayAreas.InGroupByRecords);

		private SummaryDisplayAreas _area;

		private SummaryDisplayAreaContext(SummaryDisplayAreas area)
		{
			_area = area;
		}

		internal IEnumerable<SummaryResult> Filter(IEnumerable<SummaryResult> results)
		{
			foreach (SummaryResult result in results)
			{
				if (0 != (result.SummaryDefinition.DisplayArea & _area))
					yield return result;
			}
		}
	}

	#endregion // SummaryDisplayAreaContext class
}
