using System.Windows;
using System.Windows.Markup;
using System.Windows.Automation;

using Infragistics.Shared;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Licensing;

using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;

using System.Windows.Controls.Primitives;


namespace Infragistics.Windows.DataPresenter
{
	#region VirtualizingSummaryCellPanel class
	/// <summary>
	/// <see cref="VirtualizingCellPanel"/> for a <see cref="SummaryRecordPresenter"/> control.
	/// </summary>
	/// <seealso cref="VirtualizingDataRecordCellPanel"/>
	/// <seealso cref="VirtualizingDataRecordCell"/>
	public class VirtualizingSummaryCellPanel : VirtualizingDataRecordCellPanel
	{
		#region Constructors

		/// <summary>
		/// Initializes a new <see cref="VirtualizingSummaryCellPanel"/>
		/// </summary>
		public VirtualizingSummaryCellPanel()
		{
		}

		#endregion //Constructors

	} 
	#endregion //VirtualizingSummaryCellPanel class
}
