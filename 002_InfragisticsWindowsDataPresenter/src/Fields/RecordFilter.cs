using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
	#region RecordFilter class

	/// <summary>
	/// The filter condition of a field: the records whose cell value does not compare with
	/// <see cref="Value"/> as the <see cref="Operator"/> says are filtered out.
	/// </summary>
	public class RecordFilter
	{
		private Field _field;
		private ComparisonOperator _operator;
		private object _value;

		internal RecordFilter(Field field, ComparisonOperator comparisonOperator, object value)
		{
			_field = field;
			_operator = comparisonOperator;
			_value = value;
		}

		public Field Field
		{
			get { return _field; }
		}

		public ComparisonOperator Operator
		{
			get { return _operator; }
		}

		public object Value
		{
			get { return _value; }
		}

		internal bool MeetsCriteria(DataRecord record)
		{
			object cellValue = record.GetCellValue(_field, false);
			object value = _value;

			// the value typed into the filter cell is compared as a value of the cell's type, e.g.
			// the text "10" as the decimal 10; a value that does not convert matches nothing
			if (null != cellValue && DBNull.Value != cellValue && cellValue.GetType() != value.GetType())
			{
				value = Utilities.ConvertDataValue(value, cellValue.GetType(), _field.ConverterCultureResolved, null);

				if (null == value)
					return false;
			}

			int result = RecordManager.RecordsSortComparer.DefaultCompare(cellValue, value, false, true);

			switch (_operator)
			{
				case ComparisonOperator.NotEquals:
					return result != 0;
				case ComparisonOperator.LessThan:
					return result < 0;
				case ComparisonOperator.LessThanOrEqualTo:
					return result <= 0;
				case ComparisonOperator.GreaterThan:
					return result > 0;
				case ComparisonOperator.GreaterThanOrEqualTo:
					return result >= 0;
				default:
					return result == 0;
			}
		}
	}

	#endregion //RecordFilter class

	#region RecordFilterCollection class

	/// <summary>
	/// The filter conditions of a field layout, at most one per field; a data record is shown only
	/// when it meets all of them.
	/// </summary>
	public class RecordFilterCollection : ReadOnlyCollection<RecordFilter>
	{
		private FieldLayout _owner;

		internal RecordFilterCollection(FieldLayout owner) : base(new List<RecordFilter>())
		{
			_owner = owner;
		}

		internal RecordFilter GetFilter(Field field)
		{
			foreach (RecordFilter filter in this)
			{
				if (filter.Field == field)
					return filter;
			}

			return null;
		}

		/// <summary>
		/// Makes the value and operator the filter condition of the field (an empty value removes
		/// it), then filters the records of the manager again.
		/// </summary>
		internal void SetFilter(Field field, ComparisonOperator comparisonOperator, object value, RecordManager manager)
		{
			RecordFilter filter = this.GetFilter(field);

			if (null != filter)
				this.Items.Remove(filter);

			if (null != value && DBNull.Value != value && !string.Empty.Equals(value))
				this.Items.Add(new RecordFilter(field, comparisonOperator, value));

			if (null != manager)
				this.ApplyTo(manager, null);
		}

		/// <summary>
		/// Filters out the manager's data records of this layout that fail a condition (only the
		/// changed record, when one is given) and the group-by records left without a shown record;
		/// the others are shown again.
		/// </summary>
		internal void ApplyTo(RecordManager manager, DataRecord changedRecord)
		{
			if (null != changedRecord)
				this.Apply(changedRecord);
			else
			{
				foreach (DataRecord record in manager.Unsorted)
					this.Apply(record);
			}

			if (manager.HasGroups)
				FilterGroups(manager.Groups);
		}

		private void Apply(DataRecord record)
		{
			if (record.FieldLayout == _owner)
				record.IsFilteredOut = !this.MeetsCriteria(record);
		}

		private bool MeetsCriteria(DataRecord record)
		{
			foreach (RecordFilter filter in this)
			{
				if (!filter.MeetsCriteria(record))
					return false;
			}

			return true;
		}

		// Returns whether any of the records is shown once their groups are filtered.
		internal static bool FilterGroups(RecordCollectionBase records)
		{
			bool anyShown = false;

			foreach (Record record in records)
			{
				GroupByRecord group = record as GroupByRecord;

				if (null != group)
					group.IsFilteredOut = !FilterGroups(group.ChildRecords);

				if (Visibility.Collapsed != record.VisibilityResolved)
					anyShown = true;
			}

			return anyShown;
		}
	}

	#endregion //RecordFilterCollection class
}
