using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.EditModeStarted"/> event.
	/// </summary>
	/// <seealso cref="EditModeEventArgs"/>
	public class EditModeStartedEventArgs : EditModeEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell that went into edit mode</param>
		/// <param name="editor">The editor associated with the cell.</param>
		public EditModeStartedEventArgs(Cell cell, ValueEditor editor)
			: base(cell, editor)
		{
		}

		#endregion // Constructor
	}
}
