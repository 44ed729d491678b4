using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordAdding"/> event.</summary>
	public class RecordAddingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private DataRecord _record;

		#endregion //Private Members

		#region Constructor

		internal RecordAddingEventArgs( DataRecord record )
		{
			// Cancelling through the base args keeps this record from being added.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the record about to be added.
		/// </summary>
		public DataRecord Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
