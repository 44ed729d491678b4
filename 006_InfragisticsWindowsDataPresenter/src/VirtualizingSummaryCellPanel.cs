namespace Infragistics.Windows.DataPresenter
{
	using System.Windows;
	using System.Windows.Controls;
	using Infragistics.Windows.Layout;
	using Infragistics.Windows.Helpers;
	using Infragistics.Windows.Controls;
	using Infragistics.Windows.Licensing;

	/// <summary>
	/// A specialized <see cref="VirtualizingCellPanel"/> that arranges the summary elements for the fields within summary records or summaries displayed at the group-by record level.
	/// </summary>
	public class VirtualizingSummaryCellPanel : VirtualizingDataRecordCellPanel
	{
		#region Constructor

		/// <summary>
		/// Creates an instance of the <see cref="VirtualizingSummaryCellPanel"/> class.
		/// </summary>
		public VirtualizingSummaryCellPanel ( )
			: base( )
		{ }

		#endregion //Constructor
	}
}
