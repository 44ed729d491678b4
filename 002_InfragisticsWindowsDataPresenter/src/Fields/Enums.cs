namespace Infragistics.Windows.DataPresenter
{
	/// <summary>Whether the user can move fields by dragging their labels.</summary>
	public enum AllowFieldMoving
	{
		/// <summary>
		/// Default is zero: an unset value defers to the next level, and to Yes at the end.
		/// </summary>
		Default = 0,
		Yes = 1,
		No = 2,
	}

	/// <summary>How the value of a record filter is compared with the value of a cell.</summary>
	public enum ComparisonOperator
	{
		Equals = 0,
		NotEquals = 1,
		LessThan = 2,
		LessThanOrEqualTo = 3,
		GreaterThan = 4,
		GreaterThanOrEqualTo = 5,
	}

	/// <summary>How the filter operator of a field's filter cell is shown.</summary>
	public enum FilterOperatorVisibility
	{
		Enabled = 0,
		Disabled = 1,
		Hidden = 2,
	}
}
