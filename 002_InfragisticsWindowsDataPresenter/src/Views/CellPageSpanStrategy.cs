namespace Infragistics.Windows.DataPresenter
{
	/// <summary>
	/// What a report does with a cell that does not fit on the rest of a page.
	/// </summary>
	/// <seealso cref="ReportViewBase.CellPageSpanStrategy"/>
	public enum CellPageSpanStrategy
	{
		/// <summary>The cell continues on the next page.</summary>
		Continue = 0,
		/// <summary>The cell moves to the next page.</summary>
		NextPage = 1,
		/// <summary>The cell moves to the next page and the previous cell is widened to fill the page.</summary>
		NextPageFillWithPreviousCell = 2,
	}
}
