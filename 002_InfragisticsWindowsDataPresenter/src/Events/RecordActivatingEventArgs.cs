using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordActivating"/> event.</summary>
	public class RecordActivatingEventArgs : CancelableRoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordActivatingEventArgs( Record record )
		{
			// Cancelling through the base args keeps the current record active.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the record being activated
		/// </summary>
		public Record Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
