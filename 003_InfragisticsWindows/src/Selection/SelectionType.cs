namespace Infragistics.Windows.Selection
{
	/// <summary>
	/// How items of one kind (cells, records, fields) can be selected.
	/// </summary>
	public enum SelectionType
	{
		/// <summary>Resolved by the owner (the data presenter's field layouts resolve it to Extended).</summary>
		Default = 0,
		/// <summary>Items are never selected; they can still be activated.</summary>
		None = 1,
		/// <summary>At most one item is selected at a time.</summary>
		Single = 2,
		/// <summary>Several items, ranges with Shift and toggling with Ctrl.</summary>
		Extended = 3,
	}
}
