using System.Collections.ObjectModel;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>
	/// Event arguments class for the <see cref="DataPresenterBase.RecordsDeleting"/> event.
	/// </summary>
	public class RecordsDeletingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private DataRecord[] _records;
		private bool _displayPromptMessage;
		/// <summary>
		/// Built lazily over the array on first read and reused, so the array is wrapped rather
		/// than copied.
		/// </summary>
		private ReadOnlyCollection<Record> _readOnlyRecords;

		#endregion // Private Members

		#region Constructor

		internal RecordsDeletingEventArgs( DataRecord[] records, bool displayPromptMessage )
		{
			_records = records;
			_displayPromptMessage = displayPromptMessage;
		}

		#endregion // Constructor

		#region Properties

			#region Public Properties

				#region DisplayPromptMessage
		/// <summary>
		/// Returns or set whether a confirmation prompt will appear when the record is deleted.
		/// </summary>
		public bool DisplayPromptMessage
		{
			get { return _displayPromptMessage; }
			// Handlers can turn the confirmation prompt on or off before records are deleted.
			set { _displayPromptMessage = value; }
		}

				#endregion //DisplayPromptMessage

				#region Records

		/// <summary>
		/// Returns the records being deleted.
		/// </summary>
		public ReadOnlyCollection<Record> Records
		{
			get
			{
				if ( _readOnlyRecords == null )
					_readOnlyRecords = new ReadOnlyCollection<Record>( _records );

				return _readOnlyRecords;
			}
		}

				#endregion //Records

			#endregion // Public Properties

		#endregion // Properties
	}
}
