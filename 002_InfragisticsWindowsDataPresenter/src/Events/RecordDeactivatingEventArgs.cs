using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordDeactivating"/> event.</summary>
	public class RecordDeactivatingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordDeactivatingEventArgs( Record record )
		{
			// Cancelling through the base args keeps this record active.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the record being deactivated
		/// </summary>
		public Record Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
