namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A cell of a <see cref="FilterRecord"/>: its value is the criterion the user entered for the
	/// field rather than a value of a data item.
	/// </summary>
	public class FilterCell : Cell
	{
		private object _value;
		private ComparisonOperator _operator;

		internal FilterCell(FilterRecord record, Field field) : base(record, field)
		{
			// a new filter record (e.g. once the records are grouped) shows the layout's filter
			RecordFilter filter = field.Owner.RecordFilters.GetFilter(field);

			if (null != filter)
			{
				_value = filter.Value;
				_operator = filter.Operator;
			}
		}

		/// <summary>
		/// Returns or sets how the criterion is compared with the values of the field's cells.
		/// </summary>
		public ComparisonOperator Operator
		{
			get { return _operator; }
			set
			{
				if (_operator == value)
					return;

				_operator = value;
				this.ApplyFilter();
				this.RaisePropertyChangedEvent("Operator");
			}
		}

		/// <summary>
		/// Returns or sets the filter criterion of the cell.
		/// </summary>
		public override object Value
		{
			get { return _value; }
			set { this.SetValue(value, true); }
		}

		/// <summary>
		/// Clears the criterion of the cell; listeners are told when raiseEvents is true.
		/// </summary>
		public void ClearActiveFilters(bool raiseEvents)
		{
			this.SetValue(null, raiseEvents);
		}

		// The criterion with the operator becomes the field's filter condition on the layout.
		private void ApplyFilter()
		{
			this.Field.Owner.RecordFilters.SetFilter(this.Field, _operator, _value, this.RecordInternal.RecordManager);
		}

		private void SetValue(object value, bool raiseEvents)
		{
			if (object.Equals(_value, value))
				return;

			object oldValue = _value;

			_value = value;

			this.ApplyFilter();

			if (!raiseEvents)
				return;

			this.RaiseAutomationValueChanged(oldValue, value);
			this.RaiseValueChangedNotifications();

			CellValuePresenter cvp = this.AssociatedCellValuePresenter;

			if (cvp != null)
				cvp.Value = this.ConvertedValue;
		}
	}
}
