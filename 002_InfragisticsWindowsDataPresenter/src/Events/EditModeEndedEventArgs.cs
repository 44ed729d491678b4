using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.EditModeEnded"/> event.
	/// </summary>
	/// <seealso cref="EditModeEventArgs"/>
	public class EditModeEndedEventArgs : EditModeEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell that went out of edit mode</param>
		/// <param name="editor">The editor associated with the cell.</param>
		/// <param name="changesAccepted">Whether the changes made in edit mode were accepted.</param>
		public EditModeEndedEventArgs(Cell cell, ValueEditor editor, bool changesAccepted)
			: base(cell, editor)
		{
			// Reports the outcome after any handler of the ending event changed AcceptChanges.
			_changesAccepted = changesAccepted;
		}

		#endregion // Constructor

		#region Properties

				#region ChangesAccepted
		/// <summary>
		/// Returns whether the changes made in edit mode were accepted.
		/// </summary>
		public bool ChangesAccepted
		{
			get { return _changesAccepted; }
		}

				#endregion // ChangesAccepted

		#endregion // Properties

		#region Private Members

		private bool _changesAccepted;

		#endregion // Private Members
	}
}
