using Infragistics.Windows.Controls.Events;
using System.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for when a <see cref="Cell"/> is changed to another.
	/// </summary>
	/// <seealso cref="DataPresenterBase.ActiveCell"/>
	/// <seealso cref="Cell"/>
	/// <seealso cref="DataPresenterBase.CellActivated"/>
	public class CellChangedEventArgs : RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The new active cell</param>
		/// <param name="editor">Editor that will be used in edit mode if this cell is activated</param>
		internal CellChangedEventArgs(Cell cell, ValueEditor editor)
		{
			// The editor is the one that will be used if this cell enters edit mode and may be
			// read before that happens.
			_cell = cell;
			_editor = editor;
		}

		#endregion // Constructor

		#region Properties

		#region Public Properties

		#region Cell

		/// <summary>
		/// Returns the cell that is being activated
		/// </summary>
		public Cell Cell { get { return _cell; } }

		#endregion // Cell

        #region Editor

        /// <summary>
        /// Returns the <see cref="ValueEditor"/> that will be used to display the value of the <see cref="Cell"/> in edit mode.
        /// </summary>
		public ValueEditor Editor { get { return _editor; } }

        #endregion // Editor

		#endregion // Public Properties

		#endregion // Properties

		#region Private Members

		private Cell _cell;
		private ValueEditor _editor;

		#endregion Private Members
	}
}
