namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// A cell of a <see cref="FilterRecord"/>: its value is the criterion the user entered for the
	/// field rather than a value of a data item.
	/// </summary>
	public class FilterCell : Cell
	{
		private object _value;

		internal FilterCell(FilterRecord record, Field field) : base(record, field)
		{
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

		private void SetValue(object value, bool raiseEvents)
		{
			if (object.Equals(_value, value))
				return;

			object oldValue = _value;

			_value = value;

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
