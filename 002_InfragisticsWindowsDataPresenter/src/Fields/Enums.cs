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

	/// <summary>How the filter operator of a field's filter cell is shown.</summary>
	public enum FilterOperatorVisibility
	{
		Enabled = 0,
		Disabled = 1,
		Hidden = 2,
	}
}
