using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for when a cell is becoming active.
	/// </summary>
	/// <seealso cref="DataPresenterBase.DataPresenterCommands.Activate"/>
	/// <seealso cref="Cell"/>
	/// <seealso cref="DataPresenterBase.CellActivating"/>
	/// <seealso cref="DataPresenterBase.CellActivated"/>
	public class CellActivatingEventArgs : CancelableRoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">Cell being activated</param>
		internal CellActivatingEventArgs(Cell cell)
		{
			// Cancelling through the base args keeps the cell from becoming active; the cell
			// itself cannot be replaced.
			_cell = cell;
		}

		#endregion // Constructor

		#region Properties

			#region Cell
		/// <summary>
		/// Returns the cell that is having its value updated
		/// </summary>
		public Cell Cell { get { return _cell; } }
			#endregion //Cell

		#endregion // Properties

		#region Private Members

		private Cell	_cell;

		#endregion Private Members
	}
}
