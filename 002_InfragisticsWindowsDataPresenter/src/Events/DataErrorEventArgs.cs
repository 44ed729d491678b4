using System;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.DataError"/> event.</summary>
	public class DataErrorEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private DataErrorOperation _operation;
		private Exception _exception;
		private DataRecord _record;
		private Field _field;
        private string _message;

		#endregion //Private Members

        #region Constructor
        internal DataErrorEventArgs(DataRecord record, Field field, Exception exception, DataErrorOperation operation, string message)
		{
			_record = record;
			_field = field;
			_exception = exception;
			_operation = operation;
            _message = message;
            
            // An empty or null message falls back to the exception's message, so the exception
            // must not be null in that case or this throws.
            if (_message == null || _message.Length == 0)
                _message = _exception.Message;
		}
		#endregion //Constructor

		#region Properties

			#region Public Properties

			#region Cell

		/// <summary>
		/// Returns the <see cref="Cell"/> the error applies to
		/// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>Cell</b> will be <b>null</b> when the operation was Delete or CanceledUpdate. These operations work on an entire record and not a specific cell. For a cell based operation this should be another field.
        /// </para>
        /// </remarks>
		public Cell Cell
		{
			get { 
				// Record-level operations pass no field, so this returns null instead of indexing
				// the cells.
				if (null != _field && null != _record)
					return _record.Cells[_field]; 

                return null;
			}
		}

			#endregion // Cell

            #region Record

		/// <summary>
		/// Returns the <see cref="DataRecord"/> the error applies to
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
        }
			#endregion //Record

			#region Exception

		/// <summary>
		/// Returns the <see cref="Exception"/>
		/// </summary>
		public Exception Exception
		{
			get { return _exception; }
		}

			#endregion //Exception

			#region Field

		/// <summary>
		/// Returns the <see cref="Field"/> associated with the <see cref="DataPresenterBase.DataError"/>.
		/// </summary>
        /// <remarks>
        /// <para class="body">
        /// <b>Field</b> will be <b>null</b> when the operation was Delete or CanceledUpdate. These operations are on a record basis. For a cell based operation this should be another field.
        /// </para>
        /// </remarks>
        public Field Field
		{
			get { return _field; }
		}

			#endregion //Field

			#region Message

		/// <summary>
		/// Gets or sets the message to be displayed. If null, the cell or record navigation
		/// will display the <see cref="Exception.Message"/>
		/// </summary>
		public string Message
		{
			get { return _message; }
			// The setter does not reapply the fallback, so a handler can leave this null or empty.
			set { _message = value; }
		}

			#endregion //Message

			#region Operation

		/// <summary>
		/// Returns the <see cref="DataErrorOperation"/>
		/// </summary>
		public DataErrorOperation Operation
		{
			get { return _operation; }
		}

			#endregion //Operation

			#endregion // Public Properties

		#endregion //Properties
	}
}
