using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.DataPresenter.Events
{
	/// <summary>Arguments for the <see cref="DataPresenterBase.RecordExpanding"/> event.</summary>
	public class RecordExpandingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
	{
		#region Private Members

		private Record _record;

		#endregion //Private Members

		#region Constructor

		internal RecordExpandingEventArgs( Record record )
		{
			// Cancelling through the base args keeps the record collapsed.
			_record = record;
		}

		#endregion //Constructor

		#region Properties

		/// <summary>
		/// Returns the record being expanded
		/// </summary>
		public Record Record
		{
			get { return _record; }
		}

		#endregion //Properties
	}
}
