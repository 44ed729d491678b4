using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments for when a cell is about to be deactivated.
	/// </summary>
	/// <seealso cref="DataPresenterBase.DataPresenterCommands.Deactivate"/>
	/// <seealso cref="Cell"/>
	/// <seealso cref="DataPresenterBase.CellDeactivating"/>
	public class CellDeactivatingEventArgs : CancelableRoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">Cell being deactivated</param>
		internal CellDeactivatingEventArgs(Cell cell)
		{
			// Cancelling through the base args keeps this cell active.
			_cell = cell;
		}

		#endregion // Constructor

		#region Properties
			#region Public Properties

			#region Cell

		/// <summary>
		/// Returns the cell that is having its value updated
		/// </summary>
		public Cell Cell { get { return _cell; } }

			#endregion // Cell

		#endregion // Public Properties

		#endregion // Properties

		#region Private Members

		private Cell	_cell;

		#endregion Private Members
	}
}
