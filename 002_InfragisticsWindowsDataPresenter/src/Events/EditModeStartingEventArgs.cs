using Infragistics.Windows.Controls;
using System.Windows;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.EditModeStarting"/> event.
	/// </summary>
	/// <seealso cref="EditModeEventArgs"/>
	public class EditModeStartingEventArgs : EditModeEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell going into edit mode</param>
		/// <param name="editor">The editor associated with the cell.</param>
		public EditModeStartingEventArgs(Cell cell, ValueEditor editor)
			: base(cell, editor)
		{
		}

		#endregion // Constructor

		#region Properties
			#region Public Properties

				#region Cancel
		/// <summary>
		/// Gets or sets whether to cancel putting the cell into edit mode.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			// Setting true leaves the cell out of edit mode.
			set { _cancel = value; }
		}

				#endregion // Cancel

			#endregion // Public Properties

		#endregion // Properties

		#region Private Members

		private bool _cancel;

		#endregion // Private Members
	}
}
