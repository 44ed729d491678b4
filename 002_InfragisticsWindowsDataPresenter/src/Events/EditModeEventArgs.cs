using Infragistics.Windows.Controls;
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Base class containing members that are common between the EditModeEvent classes.
	/// </summary>
	/// <seealso cref="EditModeStartingEventArgs"/>
	/// <seealso cref="EditModeStartedEventArgs"/>
	/// <seealso cref="EditModeEndingEventArgs"/>
	/// <seealso cref="EditModeEndedEventArgs"/>
	/// <seealso cref="EditModeValidationErrorEventArgs"/>
	public abstract class EditModeEventArgs : RoutedEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell going into or out of edit mode.</param>
		/// <param name="editor">The editor associated with the cell.</param>
		protected EditModeEventArgs(Cell cell, ValueEditor editor)
		{
			// Shared by all edit mode args; both values are fixed for the lifetime of the event.
			_cell = cell;
			_editor = editor;
		}

		#endregion // Constructor

		#region Properties
			#region Public Properties

				#region Cell

		/// <summary>
		/// Returns the <see cref="Cell"/> that is going in or out of edit mode.
		/// </summary>
		public Cell Cell { get { return _cell; } }

				#endregion // Cell

				#region Editor

		/// <summary>
		/// Returns the <see cref="ValueEditor"/> associated with the cell that is going in or out of edit mode.
		/// </summary>
		public ValueEditor Editor { get { return _editor; } }

				#endregion // Editor

			#endregion // Public Properties
		#endregion // Properties

		#region Private Members

		private Cell			_cell;
		private ValueEditor		_editor;

		#endregion // Private Members
	}
}
