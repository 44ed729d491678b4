using System.Windows;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for when a cell has been activated.
	/// </summary>
	/// <seealso cref="DataPresenterBase.ActiveCell"/>
	/// <seealso cref="Cell"/>
	/// <seealso cref="DataPresenterBase.CellActivated"/>
    public class CellActivatedEventArgs : RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">Activated cell</param>
		internal CellActivatedEventArgs(Cell cell)
		{
			// The cell is fixed at construction; handlers cannot redirect activation to another
			// cell.
			_cell = cell;
		}

		#endregion // Constructor

		#region Properties
        #region Public Properties

		#region Cell

		/// <summary>
		/// Returns the <see cref="Cell"/>
		/// </summary>
		public Cell Cell { get { return _cell; } }

		#endregion // Cell

		#endregion // Public Properties
        #endregion // Properties

        #region Private Members

        private Cell    _cell;
		#endregion // Private Members

	}
}
