using System;
using System.Windows;
using Infragistics.Shared;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Arguments for the <see cref="DataPresenterBase.EditModeEnding"/> event.
	/// </summary>
	/// <seealso cref="EditModeEventArgs"/>
	public class EditModeEndingEventArgs : EditModeEventArgs
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cell">The cell going out of edit mode</param>
		/// <param name="editor">The editor associated with the cell.</param>
		/// <param name="acceptChanges">Whether the changes made in edit mode will be accepted.</param>
		/// <param name="force">Whether leaving edit mode is forced and cannot be canceled.</param>
		public EditModeEndingEventArgs(Cell cell, ValueEditor editor, bool acceptChanges, bool force)
			: base(cell, editor)
		{
			// A handler may change AcceptChanges, but Force is fixed at construction.
			_acceptChanges = acceptChanges;
			_force = force;
		}

		#endregion // Constructor

		#region Properties
			#region Public Properties

				#region AcceptChanges
		/// <summary>
		/// Gets or sets whether the changes made in edit mode will be accepted.
		/// </summary>
		public bool AcceptChanges
		{
			get { return _acceptChanges; }
			set { _acceptChanges = value; }
		}

				#endregion // AcceptChanges

				#region Cancel
		/// <summary>
		/// Gets or sets whether to cancel taking the cell out of edit mode.
		/// </summary>
		/// <exception cref="NotSupportedException">Thrown when set to true while <see cref="Force"/> is true.</exception>
		public bool Cancel
		{
			get { return _cancel; }
			set
			{
				// Cancellation is refused while exit is forced; setting false is always allowed.
				if (value && _force)
					throw new NotSupportedException(SR.GetString("LE_NotSupportedException_5"));

				_cancel = value;
			}
		}

				#endregion // Cancel

				#region Force
		/// <summary>
		/// Returns whether leaving edit mode is forced and cannot be canceled.
		/// </summary>
		public bool Force
		{
			get { return _force; }
		}

				#endregion // Force

			#endregion // Public Properties
		#endregion // Properties

		#region Private Members

		private bool _cancel;
		private bool _force;
		private bool _acceptChanges;

		#endregion // Private Members
	}
}
