using System;
using System.Collections;

namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// Makes the group-by evaluator for a field's resolved group-by mode. Grouping by value needs
	/// none (null): the records are grouped by their cell values.
	/// </summary>
	internal static class GroupByEvaluatorFactory
	{
		internal static IGroupByEvaluator CreateEvaluator(Field field)
		{
			FieldGroupByMode mode = field.GroupByModeResolved;

			switch (mode)
			{
				case FieldGroupByMode.Default:
				case FieldGroupByMode.Value:
					return null;
				case FieldGroupByMode.Text:
					return new CellTextEvaluator();
				case FieldGroupByMode.FirstCharacter:
					return new PrefixEvaluator(1);
				case FieldGroupByMode.First2Characters:
					return new PrefixEvaluator(2);
				case FieldGroupByMode.First3Characters:
					return new PrefixEvaluator(3);
				case FieldGroupByMode.First4Characters:
					return new PrefixEvaluator(4);
				default:
					return new DateEvaluator(mode);
			}
		}

		#region EvaluatorBase class

		/// <summary>
		/// Groups records by a value taken from their cell; the same value sorts the cells.
		/// </summary>
		internal abstract class EvaluatorBase : IGroupByEvaluator, IComparer
		{
			protected abstract object GetValue(DataRecord record, Field field);

			public object GetGroupByValue(GroupByRecord groupByRecord, DataRecord record)
			{
				return this.GetValue(record, groupByRecord.AssociatedField);
			}

			public bool DoesGroupContainRecord(GroupByRecord groupByRecord, DataRecord record)
			{
				return object.Equals(groupByRecord.Value, this.GetGroupByValue(groupByRecord, record));
			}

			public IComparer SortComparer
			{
				get { return this; }
			}

			int IComparer.Compare(object x, object y)
			{
				Cell cellX = (Cell)x;
				Cell cellY = (Cell)y;

				return RecordManager.RecordsSortComparer.DefaultCompare(
					this.GetValue(cellX.Record, cellX.Field), this.GetValue(cellY.Record, cellY.Field), cellX.Field);
			}
		}

		#endregion // EvaluatorBase class

		#region CellTextEvaluator class

		/// <summary>
		/// Groups by the text the cells display.
		/// </summary>
		internal class CellTextEvaluator : EvaluatorBase
		{
			protected override object GetValue(DataRecord record, Field field)
			{
				return record.GetCellText(field);
			}
		}

		#endregion // CellTextEvaluator class

		#region PrefixEvaluator class

		/// <summary>
		/// Groups by the first characters of the cell text.
		/// </summary>
		private class PrefixEvaluator : CellTextEvaluator
		{
			private int _length;

			internal PrefixEvaluator(int length)
			{
				_length = length;
			}

			protected override object GetValue(DataRecord record, Field field)
			{
				string text = (string)base.GetValue(record, field);

				return null == text || text.Length <= _length ? text : text.Substring(0, _length);
			}
		}

		#endregion // PrefixEvaluator class

		#region DateEvaluator class

		/// <summary>
		/// Groups date values by the start of their year, quarter, month, day, hour, minute or
		/// second; OutlookDate by the start of today, yesterday, this week, last week, this month
		/// or the month of the date. Other values group by themselves.
		/// </summary>
		private class DateEvaluator : EvaluatorBase
		{
			private FieldGroupByMode _mode;

			internal DateEvaluator(FieldGroupByMode mode)
			{
				_mode = mode;
			}

			protected override object GetValue(DataRecord record, Field field)
			{
				object value = record.GetCellValue(field, true);

				if (!(value is DateTime))
					return value;

				DateTime date = (DateTime)value;

				switch (_mode)
				{
					case FieldGroupByMode.Year:
						return new DateTime(date.Year, 1, 1);
					case FieldGroupByMode.Quarter:
						return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
					case FieldGroupByMode.Month:
						return new DateTime(date.Year, date.Month, 1);
					case FieldGroupByMode.Hour:
						return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
					case FieldGroupByMode.Minute:
						return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
					case FieldGroupByMode.Second:
						return new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second);
					case FieldGroupByMode.OutlookDate:
						return GetOutlookDate(date.Date, DateTime.Today);
					default:
						return date.Date;
				}
			}

			private static DateTime GetOutlookDate(DateTime date, DateTime today)
			{
				if (date >= today.AddDays(-1))
					return date;

				DateTime weekStart = today.AddDays(-(int)today.DayOfWeek);

				if (date >= weekStart)
					return weekStart;

				if (date >= weekStart.AddDays(-7))
					return weekStart.AddDays(-7);

				return new DateTime(date.Year, date.Month, 1);
			}
		}

		#endregion // DateEvaluator class
	}
}
