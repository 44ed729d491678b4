using System;
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.EditModeValidationError"/> event.
	/// </summary>
	/// <seealso cref="EditModeEventArgs"/>
	public class EditModeValidationErrorEventArgs : EditModeEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell in edit mode</param>
		/// <param name="editor">The editor associated with the cell.</param>
		/// <param name="forceExitEditMode">Whether edit mode is being left regardless of the error.</param>
		/// <param name="exception">The exception raised by the validation, if any.</param>
		/// <param name="errorMessage">The error message to display.</param>
		public EditModeValidationErrorEventArgs(Cell cell, ValueEditor editor, bool forceExitEditMode, Exception exception, string errorMessage)
			: base(cell, editor)
		{
			_forceExitEditMode = forceExitEditMode;
			_exception = exception;
			_errorMessage = errorMessage;
			// Starts from the field's resolved behavior so handlers override it per event; a null
			// cell or field throws here.
			_invalidValueBehavior = cell.Field.InvalidValueBehaviorResolved;
		}

		#endregion // Constructor

		#region Properties
			#region Public Properties

				#region ForceExitEditMode
		/// <summary>
		/// Returns whether edit mode is being left regardless of the error.
		/// </summary>
		public bool ForceExitEditMode
		{
			get { return _forceExitEditMode; }
		}

				#endregion // ForceExitEditMode

				#region InvalidValueBehavior
		/// <summary>
		/// Gets or sets the action taken for the invalid value.
		/// </summary>
		public InvalidValueBehavior InvalidValueBehavior
		{
			get { return _invalidValueBehavior; }
			set { _invalidValueBehavior = value; }
		}

				#endregion // InvalidValueBehavior

				#region ErrorMessage
		/// <summary>
		/// Gets or sets the error message to display.
		/// </summary>
		public string ErrorMessage
		{
			get { return _errorMessage; }
			// Handlers can replace the message shown for the error.
			set { _errorMessage = value; }
		}

				#endregion // ErrorMessage

				#region Exception
		/// <summary>
		/// Returns the exception raised by the validation, if any.
		/// </summary>
		public Exception Exception
		{
			get { return _exception; }
		}

				#endregion // Exception

			#endregion // Public Properties
		#endregion // Properties

		#region Private Members

		private bool _forceExitEditMode;
		private Exception _exception;
		private string _errorMessage;
		private InvalidValueBehavior _invalidValueBehavior;

		#endregion // Private Members
	}
}
