namespace Infragistics.Windows.Controls
{
	/// <summary>
	/// Whether an item is sorted, and in which direction.
	/// </summary>
	public enum SortStatus
	{
		None,
		Ascending,
		Descending
	}
}
